/*
 * Button handler that switches CanvasSwitcher to the SETTINGS screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlsMappingDoneButton:MonoBehaviour {

    public void Done()
    {
        CanvasSwitcher.instance.showScreen("SETTINGS", false);
    }
	
}
