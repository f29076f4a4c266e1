/*
 * Opens the GOPREMIUMSCREEN screen through the shared CanvasSwitcher instance.
 */
using UnityEngine;
using Melderel;

public class GoPremiumTrigger : MonoBehaviour {

	public void GoPremium () {
        CanvasSwitcher.instance.showScreen("GOPREMIUMSCREEN", true);
    }
}
