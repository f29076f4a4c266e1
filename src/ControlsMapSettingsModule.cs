using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button that opens the control mapping screen.
/// </summary>
public class ControlsMapSettingsModule : SettingsModule {

	public Button mapControlButton;

    public void OpenControlsMapping()
    {
        CanvasSwitcher.instance.showScreen("MAPCONTROLS", false);
    }

    /// <summary>
    /// The single button takes all four outer links.
    /// </summary>
    public override void UpdateNavigation(Navigation navigation)
    {
        var upNav = mapControlButton.navigation;
        upNav.selectOnUp = navigation.selectOnUp;
        upNav.selectOnDown = navigation.selectOnDown;
        upNav.selectOnLeft = navigation.selectOnLeft;
        upNav.selectOnRight = navigation.selectOnRight;
        mapControlButton.navigation = upNav;
    }

    public void Scroll(RectTransform rectTransform)
    {
        moduleManager.scrollRect.ScrollToVertical(rectTransform);
    }
}
