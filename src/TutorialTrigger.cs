using UnityEngine;

/// <summary>
/// Static flags for which touch controls tutorials allow; MelderelTouchUI reads them every frame.
/// Melderel.SceneManager resets them when a level awakes.
/// </summary>
public class TutorialTrigger : MonoBehaviour
{
    public static bool showContols = true;
    public static bool showJumpButtonButton = true;
    public static bool showMoveLeftButton = true;
    public static bool showMoveRightButton = true;
    public static bool tutorialMode;

    /// <summary>
    /// Shows or hides all the touch controls at once, e.g. around cutscenes.
    /// </summary>
    public static void ShowControls(bool show)
    {
        showContols = show;
    }
}
