// Stand-in for Unity's Input: touches, mouse, keys and axes hold exactly what the start program set through EngineRuntime (y grows upwards).
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		X = 120, Y = 121, Keypad0 = 256, KeypadMinus = 269, KeypadPlus = 270, Menu = 319,
	}

	public struct Touch
	{
		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.deltaPosition = deltaPosition;
			this.phase = phase;
		}

		public int fingerId { get; }
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
		public TouchPhase phase { get; }
	}

	public static class Input
	{
		public static int touchCount => EngineRuntime.touches.Length;
		public static Touch[] touches => (Touch[])EngineRuntime.touches.Clone();
		public static Touch GetTouch(int index) => EngineRuntime.touches[index];
		/// <summary>
		/// This is always zero, unlike Unity, which reports the device's accelerometer.
		/// </summary>
		public static Vector3 acceleration => Vector3.zero;

		public static Vector3 mousePosition => EngineRuntime.mousePosition;
		/// <summary>
		/// Only button 0 can be pressed here. Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && EngineRuntime.mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && EngineRuntime.mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && EngineRuntime.mouseUp;

		public static bool GetKeyDown(KeyCode key) => EngineRuntime.keysDown.Contains(key);
		public static bool GetKey(KeyCode key) => EngineRuntime.keysDown.Contains(key) || EngineRuntime.keysHeld.Contains(key);
		// True in the frame after a key stopped being pressed.
		public static bool GetKeyUp(KeyCode key) => EngineRuntime.keysUp.Contains(key);
		public static bool anyKeyDown => EngineRuntime.keysDown.Count > 0 || EngineRuntime.mouseDown;

		public static float GetAxis(string name) => EngineRuntime.axes.TryGetValue(name, out float v) ? v : 0f;
		/// <summary>
		/// This is the same value as GetAxis. In Unity, GetAxis is smoothed and the raw value is
		/// not.
		/// </summary>
		public static float GetAxisRaw(string name) => GetAxis(name);
		// No gamepad is attached.
		public static bool GetButton(string name) => false;
		public static string[] GetJoystickNames() => new string[0];
	}
}
