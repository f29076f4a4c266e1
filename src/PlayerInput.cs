/*
 * Static helpers over the Rewired input library. String fields name the input actions, Get returns
 * the first Rewired player, and the platform properties decide whether focus navigation and
 * pointer input are used.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {

	//horizontal movement
	public static string MoveHorizontal = "Move Horizontal";

	//jump input action
	public static string Jump = "Jump";

	//cursors
	public static string CursorHorizontal = "Cursor Horizontal";
	public static string CursorVertical = "Cursor Vertical";
	public static string CursorClick = "Cursor Click";
	public static string CursorMode = "Cursor Mode";

	//ui
	public static string Menu = "Menu";
	public static string Back = "Back";
	public static string Submit = "Submit";

	//select wheel
	public static string SelectHorizontal = "Select Horizontal";
	public static string SelectVertical = "Select Vertical";

	/// <summary>
	/// Always reads index 0 of ReInput.players.Players, so every query here uses a single player's
	/// input.
	/// </summary>
	public static Rewired.Player Get {
		get {
			return Rewired.ReInput.players.Players [0];
		}
	}

	public static bool focusable {
		get {
			// On Android and iOS, focus navigation is used only when a gamepad is connected; on
			// every other platform it is always used.
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				return hasGamePad;
			} else {
				return true;
			}
		}
	}

	public static bool hasGamePad {
		get {
			var values = Get.controllers.Joysticks;
			if( values != null && values.Count > 0 ) {
				for(int i=0; i < values.Count; i++) {
					if( values[i] == null ) continue;
					// Returns true at the first connected entry of Joystick type; null entries are
					// skipped, and an empty or null list gives false.
					if( values[i].type == Rewired.ControllerType.Joystick && values[i].isConnected ) {
						return true;
					}
				}
			}

			return false;
		}
	}

	public static bool supportsTouchOrMouse {
		get {
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				return true;
			} else {
				//we use either cursor or touches to populate mouse events on mobile devices
				//we use cursor for non-native mouse emulation
				return true;
			}
		}
	}
}
