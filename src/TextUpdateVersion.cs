/*
 * Writes a fixed version label into the assigned Text each time the component is enabled.
 */
using I2.Loc;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TextUpdateVersion: UIBehaviour {
	public Text text;
    void OnEnable () {
		text.text = "v 2.02.0   ";
	}
}
