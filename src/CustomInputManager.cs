/*
 * Reads two players' menu and movement input from joysticks and the keyboard. GetButtonGUI puts a
 * repeat delay on GetButtonGUIRaw, which maps a ButtonType and PlayerType to axis sign tests or
 * button checks built on GetAxis and GetButton. The delay timer is one static value shared by
 * every button and player, so an accepted press blocks all inputs until the delay has passed.
 */
using UnityEngine;

public class CustomInputManager {

	public enum ButtonType {
		None,
		Left,
		Right,
		Up,
		Down,
		ButtonA,
		ButtonB,
		ButtonX,
		ButtonY,
		ButtonPlus,
		ButtonMinus
	};

	public enum PlayerType {
		Both,
		Player1,
		Player2
	};

	public const string JOYSTICK_0_AXIS_X="Joy0X";
	public const string JOYSTICK_0_AXIS_Y="Joy0Y";
	public const string JOYSTICK_0_BUTTON_O="Joy0O";
	public const string JOYSTICK_0_BUTTON_A="Joy0A";
	public const string JOYSTICK_0_BUTTON_X="Joy0Xb";
	public const string JOYSTICK_0_BUTTON_Y="Joy0Yb";
	public const string JOYSTICK_0_BUTTON_PLUS="Joy0+";
	public const string JOYSTICK_0_BUTTON_MINUS="Joy0-";
	public const string JOYSTICK_1_AXIS_X="Joy1X";
	public const string JOYSTICK_1_AXIS_Y="Joy1Y";
	public const string JOYSTICK_1_BUTTON_O="Joy1O";
	public const string JOYSTICK_1_BUTTON_A="Joy1A";
	public const string JOYSTICK_1_BUTTON_X="Joy1Xb";
	public const string JOYSTICK_1_BUTTON_Y="Joy1Yb";
	public const string JOYSTICK_1_BUTTON_PLUS="Joy1+";
	public const string JOYSTICK_1_BUTTON_MINUS="Joy1-";
	
	/// <summary>
	/// Starts at zero, so GUI presses in the first 0.2 seconds after startup read as false.
	/// </summary>
	private static float last_time_button;
	
	public static bool joysticks_available = false;

	/// <summary>
	/// Only this method sets joysticks_available, so joysticks connected later go unseen until it
	/// runs again.
	/// </summary>
	public static void init() {
		if(Input.GetJoystickNames().Length>0) {
			joysticks_available = true;
		} else {
			joysticks_available = false;	
		}
	}

	public static float GetAxis(string axis) {
		// Adds three readings, so the sum can reach 3 in magnitude. X axes add the keyboard
		// Horizontal axis and any other name adds Vertical with its sign flipped, for both
		// joysticks alike.
		return Input.GetAxis(axis) + Input.GetAxis(axis + "p") + (axis==JOYSTICK_0_AXIS_X || axis==JOYSTICK_1_AXIS_X ? Input.GetAxis("Horizontal") : Input.GetAxis("Vertical")*-1);
	}

	public static bool GetButton(string but) {
		return Input.GetButton(but);
	}

	/* 
	 * Retorna true si es pulsa el boto durant un interval(delay) de temps
	 * */

	public static bool GetButtonGUI(ButtonType but, PlayerType player) {
		return GetButtonGUI(but, player, 0.2f);
	}

	/// <summary>
	/// A false reading leaves the timer alone. Example: a press accepted at 5.0 s with the 0.2 s
	/// default blocks every button until after 5.2 s. Real time keeps this working when the time
	/// scale is zero.
	/// </summary>
	public static bool GetButtonGUI(ButtonType but, PlayerType player, float delay) {
		if(Time.realtimeSinceStartup - last_time_button > delay) {
			bool btn = GetButtonGUIRaw(but, player);
			if(btn) last_time_button = Time.realtimeSinceStartup;
	    	return btn;
		} else {
			return false;
		}
		
	}

	/// <summary>
	/// Any non-zero axis sign counts as a direction. Keys fire on release through GetKeyUp, while
	/// joystick buttons count for as long as they are held.
	/// </summary>
	public static bool GetButtonGUIRaw(ButtonType but, PlayerType player) {
		switch(but) {
			case ButtonType.None:
					return false;
			case ButtonType.Left:
		        	if(player==PlayerType.Both) {
		        		return GetAxis(JOYSTICK_0_AXIS_X) < 0 || GetAxis(JOYSTICK_1_AXIS_X) < 0;
		        	} else if(player==PlayerType.Player1) {
		        		return GetAxis(JOYSTICK_0_AXIS_X) < 0;
		        	} else if(player==PlayerType.Player2) {
		        		return GetAxis(JOYSTICK_1_AXIS_X) < 0;
		        	}
		        	// Reached only for a PlayerType outside the three named values, which then
		        	// ends at the final return false.
		        	break;
			case ButtonType.Right:
				if(player==PlayerType.Both) {
		        		return GetAxis(JOYSTICK_0_AXIS_X) > 0 || GetAxis(JOYSTICK_1_AXIS_X) > 0;
		        	} else if(player==PlayerType.Player1) {
		        		return GetAxis(JOYSTICK_0_AXIS_X) > 0;
		        	} else if(player==PlayerType.Player2) {
		        		return GetAxis(JOYSTICK_1_AXIS_X) > 0;
		        	}
		   			break;	
			case ButtonType.Up:
				if(player==PlayerType.Both) {
		        		return GetAxis(JOYSTICK_0_AXIS_Y) > 0 || GetAxis(JOYSTICK_1_AXIS_Y) > 0;
		        	} else if(player==PlayerType.Player1) {
		        		return GetAxis(JOYSTICK_0_AXIS_Y) > 0;
		        	} else if(player==PlayerType.Player2) {
		        		return GetAxis(JOYSTICK_1_AXIS_Y) > 0;
		        	}
				break;
			case ButtonType.Down:
				if(player==PlayerType.Both) {
		        		return GetAxis(JOYSTICK_0_AXIS_Y) < 0 || GetAxis(JOYSTICK_1_AXIS_Y) < 0;
		        	} else if(player==PlayerType.Player1) {
		        		return GetAxis(JOYSTICK_0_AXIS_Y) < 0;
		        	} else if(player==PlayerType.Player2) {
		        		return GetAxis(JOYSTICK_1_AXIS_Y) < 0;
		        	}
				break;
			case ButtonType.ButtonA:
				if(player==PlayerType.Both) {
					// Return serves Player1 and Both, and Keypad0 serves only Player2. Player2
					// gets no key for ButtonB.
					return GetButton(JOYSTICK_0_BUTTON_O) || GetButton(JOYSTICK_1_BUTTON_O) || Input.GetKeyUp(KeyCode.Return);
				} else if(player==PlayerType.Player1) {
		        		return GetButton(JOYSTICK_0_BUTTON_O) || Input.GetKeyUp(KeyCode.Return);
		        	} else if(player==PlayerType.Player2) {
		        		return GetButton(JOYSTICK_1_BUTTON_O) || Input.GetKeyUp(KeyCode.Keypad0);
		        	}
		        	break;
			case ButtonType.ButtonB:
				if(player==PlayerType.Both) {
					return GetButton(JOYSTICK_0_BUTTON_A) || GetButton(JOYSTICK_1_BUTTON_A) || Input.GetKeyUp(KeyCode.Backspace);
				} else if(player==PlayerType.Player1) {
		        		return GetButton(JOYSTICK_0_BUTTON_A) || Input.GetKeyUp(KeyCode.Backspace);
		        	} else if(player==PlayerType.Player2) {
		        		return GetButton(JOYSTICK_1_BUTTON_A);
		        	}
		        	break;
			case ButtonType.ButtonX:
				// These four ignore player and read only joystick 0 and one key.
				return Input.GetKeyUp(KeyCode.X) || GetButton(JOYSTICK_0_BUTTON_X);
			case ButtonType.ButtonY:	
				return Input.GetKeyUp(KeyCode.Y) || GetButton(JOYSTICK_0_BUTTON_Y);
			case ButtonType.ButtonPlus:
				return Input.GetKeyUp(KeyCode.KeypadPlus) || GetButton(JOYSTICK_0_BUTTON_PLUS);
			case ButtonType.ButtonMinus:
				return Input.GetKeyUp(KeyCode.KeypadMinus) || GetButton(JOYSTICK_0_BUTTON_MINUS);
			default:
					return false;
		}
		return false;
	}
}
