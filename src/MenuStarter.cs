/*
 * Shows the MAIN screen through CanvasSwitcher when the object starts.
 */
using UnityEngine;


public class MenuStarter : MonoBehaviour
{

	void Start () {
        CanvasSwitcher.instance.showScreen("MAIN", true);
	}
}
