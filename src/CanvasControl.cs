using UnityEngine;

/// <summary>
/// A menu screen spawned by the CanvasSwitcher. Screens with pages keep them in a DrumScroller,
/// the snapper, and tell listeners which page was scrolled to.
/// </summary>
public class CanvasControl : ScreenControl
{
    public DrumScroller snapper;

    public delegate void ScrolledToCanvasDelegate(int screenIndex);
    public event ScrolledToCanvasDelegate onScrolledToCanvas;

    public override void Awake()
    {
        base.Awake();
        if (snapper != null)
        {
            snapper.onScrollTo += OnSnapperScrollTo;
        }
    }

    private void OnSnapperScrollTo()
    {
        if (onScrolledToCanvas != null)
        {
            onScrolledToCanvas(snapper.currentIndex);
        }
    }

    /// <summary>
    /// For MAIN the index is the last played level, which its LevelMenu scrolls to itself. Other
    /// screens with pages open on page index - 1 (the settings screen: 1 settings, 2 skins,
    /// 3 slots, 4 stats).
    /// </summary>
    public void show(CanvasSwitcher switcher, int index)
    {
        this.switcher = switcher;
        if (snapper != null && screenID != CanvasSwitcher.MAIN && index > 0)
        {
            snapper.ScrollTo(index - 1, true);
        }
    }

    /// <summary>
    /// Opening the pause screen stops game time, unless pausing is blocked during a transition.
    /// </summary>
    public void openScreen(string screen)
    {
        if (screen == CanvasSwitcher.PAUSE)
        {
            if (!CanPauseGame)
            {
                return;
            }
            Time.timeScale = 0;
        }
        switcher.showScreen(screen);
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        switcher.showScreen(CanvasSwitcher.GAME);
    }

    // Buttons in a screen prefab can't reach the live switcher, so the prompts go through the screen.
    public void showMainMenuPrompt()
    {
        switcher.showMainMenuPrompt();
    }

    public void showQuitPrompt()
    {
        switcher.showQuitPrompt();
    }

    public void ShowHint()
    {
        switcher.showScreen(CanvasSwitcher.HINT);
    }

    public static void ShowMenuBackground(bool show)
    {
        CanvasSwitcher.instance.mainMenuBackground.canvas.enabled = show;
    }
}
