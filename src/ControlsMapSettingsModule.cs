/*
 * Settings row with a single button that opens the MAPCONTROLS screen through CanvasSwitcher. The
 * button has no neighbours inside the row, so its navigation copies all four directions from the
 * navigation it is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlsMapSettingsModule : SettingsModule {

	public Button mapControlButton;

    public void OpenControlsMapping()
    {
        CanvasSwitcher.instance.showScreen("MAPCONTROLS", false);
    }

    public override void UpdateNavigation(Navigation navigation)
    {
        var buttonNav = mapControlButton.navigation;
        buttonNav.selectOnUp = navigation.selectOnUp;
        buttonNav.selectOnDown = navigation.selectOnDown;
        buttonNav.selectOnLeft = navigation.selectOnLeft;
        buttonNav.selectOnRight = navigation.selectOnRight;
        mapControlButton.navigation = buttonNav;
    }

    public void Scroll(RectTransform rectTransform)
    {
        moduleManager.scrollRect.ScrollToVertical(rectTransform);
    }
}
