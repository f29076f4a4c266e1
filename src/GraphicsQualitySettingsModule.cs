/*
 * Row of graphics-quality buttons, each tied to a GraphicsSettings value through a QualityButton
 * entry. A click stores that value in SaveManager, reruns QualitySettingsManager.Init and moves
 * the underline to the chosen entry. In game or on the pause screen, it then switches between the
 * menu background and camera blur. Awake also hides the CUSTOM button, and UpdateNavigation links
 * the remaining active buttons left and right.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable so arrays of these can be filled in the Unity inspector; the underline marks the
/// current setting.
/// </summary>
[Serializable]
public class QualityButton
{
    public GraphicsSettings quality;
    public Button button;
    public Text text;
    public RectTransform underline;
}

public class GraphicsQualitySettingsModule : SettingsModule
{
    public QualityButton[] qualityButtons;

    public override void UpdateNavigation(Navigation navigation)
    {
        for (int i = 0; i < qualityButtons.Length; i++)
        {
            var nav = qualityButtons[i].button.navigation;
            nav.selectOnUp = navigation.selectOnUp;
            nav.selectOnDown = navigation.selectOnDown;
            // Left is the nearest active button before i and right the nearest after; with A, B
            // (inactive), C, C's left is A and A's right is C. Each end falls back to the outer
            // link.
            nav.selectOnLeft = FindPreviousActiveItem(i - 1);
            if(nav.selectOnLeft == null)
            {
                nav.selectOnLeft = navigation.selectOnLeft;
            }
            nav.selectOnRight = FindNextActiveItem(i + 1);
            if (nav.selectOnRight == null)
            {
                nav.selectOnRight = navigation.selectOnRight;
            }
            qualityButtons[i].button.navigation = nav;
        }
    }

    Selectable FindNextActiveItem(int index)
    {
        if (index >= qualityButtons.Length)
        {
            return null;
        }
        for (int i = index; i < qualityButtons.Length; i++)
        {
            if (!qualityButtons[i].button.isActiveAndEnabled) continue;
            return qualityButtons[i].button;
        }
        return null;
    }

    Selectable FindPreviousActiveItem(int index)
    {
        if (index < 0)
        {
            return null;
        }
        for (int i = index; i >= 0; i--)
        {

            if (!qualityButtons[i].button.isActiveAndEnabled) continue;
            return qualityButtons[i].button;
        }
        return null;
    }

    void Awake() {
        for ( int i = 0; i < qualityButtons.Length; i++ ) {
            // Copy of i for the closure; capturing i itself would leave every lambda reading its
            // final value, qualityButtons.Length, which is out of range.
            int index = i;
            qualityButtons[i].button.onClick.AddListener(() => {
                OnSelectGraphics((int)qualityButtons[index].quality);
            });

            // CUSTOM is not offered in this row; deactivating its button also makes the neighbour
            // search skip it.
            if ( qualityButtons[i].quality == GraphicsSettings.CUSTOM ) {
                qualityButtons[i].button.gameObject.SetActive(false);
            }
        }

        SetGraphicsButtonsSelection();

    }

    protected void SetGraphicsButtonsSelection() {
        for(int i = 0; i < qualityButtons.Length; i++) {
            bool isCurrent = SaveManager.GraphicsDetail == qualityButtons[i].quality;
            if(isCurrent) {
                qualityButtons[i].underline.gameObject.SetActive(true);
            }
            else {
                qualityButtons[i].underline.gameObject.SetActive(false);
            }
        }
    }

    private void OnSelectGraphics(int detail) {
        SaveManager.GraphicsDetail = (GraphicsSettings)detail;
        QualitySettingsManager.Init();
        SetGraphicsButtonsSelection();
        UpdateMenu();
    }

    private void UpdateMenu()
    {
        // The swap only applies while a game runs or PAUSE is showing; without postprocessing the
        // menu background replaces the blur.
        if (CanvasSwitcher.isGame || CanvasSwitcher.isScreenActive("PAUSE"))
        {
            if (!QualitySettingsManager.postprocess)
            {
                CanvasControl.ShowMenuBackground(true);
                CameraController.BlurEffect(false);
            }
            else
            {
                CanvasControl.ShowMenuBackground(false);
                CameraController.BlurEffect(true);
            }
        }
    }

    public void Scroll(RectTransform rectTransform)
    {
        moduleManager.scrollRect.ScrollToVertical(rectTransform);
    }

}
