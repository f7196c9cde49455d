/*
 * Turns device tilt into a two-axis aim input for the native StrikerLogic library and shows it on
 * a HUD dial. Input is zero unless GlobalData.forceBall is at least 15. When forceBall returns to
 * 0, calibration is re-armed, so the tilt at the next activation becomes the neutral y position.
 * Values are clamped, scaled to ±1 and filtered before sending.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class accelerometerController : MonoBehaviour {

	private Texture2D ball;
	private Rect ballRect;
	private GUIStyle ballStyle;

	private Texture2D pointer;
	private Rect pointerRect;
	private GUIStyle pointerStyle;

	private Vector2 accelDirOffset;
	private Vector2 accelDir;
	
	private Vector2 accelDirLast;
	
	
	[DllImport("StrikerLogic")]
	private static extern void setAccelerometer(float x, float y);

	bool setOffset = true;

	// Use this for initialization
	void Start () {

		ballRect = new Rect(Screen.width - Screen.width * 0.1f - 4 * Screen.height * 0.01f - Screen.width * 0.1f * 199 / 136 ,  Screen.height * 0.01f + Screen.width * 0.1f * 189 / 136 - Screen.width * 0.1f, Screen.width * 0.1f, Screen.width * 0.1f);
		ball = (Texture2D)Resources.Load ("strikerGui/strikerHUD/proporcions", typeof(Texture2D));
		ballStyle = new GUIStyle ();
		ballStyle.normal.background = ball;

		pointerRect = new Rect(ballRect.xMin, ballRect.yMin, Screen.width * 0.05f, Screen.width * 0.05f);
		pointer = (Texture2D)Resources.Load ("strikerGui/strikerHUD/pointer", typeof(Texture2D));
		pointerStyle = new GUIStyle ();
		pointerStyle.normal.background = pointer;

		accelDir = new Vector2 ();
		accelDirOffset = new Vector2 ();
		
		accelDirLast = new Vector2(0f, 0f);
	}

	/// <summary>
	/// The argument's value is ignored. The device y axis maps to x and the device x axis to y,
	/// both negated.
	/// </summary>
	Vector2 normalizeAccel(Vector2 orig) {
		//vertical->x horizontal->y
		orig.x = -Input.acceleration.y;
		orig.y = -Input.acceleration.x;
		return orig;
	}
	
	Vector2 normalizeAccelOffset(Vector2 orig) {
		orig = normalizeAccel(orig);
		// Only the y component has the calibration offset removed; x is used as read.
		orig.y = orig.y - accelDirOffset.y;
		if (orig.y < -0.5f)
						orig.y = -0.5f;
		if (orig.y > 0.5f)
						orig.y = 0.5f;
		if (orig.x < -0.5f)
				orig.x = -0.5f;
		if (orig.x > 0.5f)
						orig.x = 0.5f;
		
		orig.x *= 2f;
		orig.y *= 2f;
		// Changes under 0.1 are dropped. For example, raw x 0.4 with offset -0.1 gives y -0.3,
		// then -0.6 after scaling. If the last y was -0.55, it stays -0.55.
		if(Mathf.Abs(orig.x - accelDirLast.x)<0.1f)
				orig.x = accelDirLast.x;
		if(Mathf.Abs(orig.y - accelDirLast.y)<0.1f)
				orig.y = accelDirLast.y;
		accelDirLast.x = orig.x;
		accelDirLast.y = orig.y;
		
		return orig;
	}

	void OnGUI() {
		if(GlobalData.forceBall<15)
			return;

		GUI.Label(ballRect, string.Empty, ballStyle);
		
		// The pointer sits at the dial's centre and moves up to half the dial width. It goes left
		// for positive x and down for positive y.
		pointerRect.x = ballRect.x + ballRect.width * 0.5f - pointerRect.width*0.5f - accelDir.x * ballRect.width*0.5f;
		pointerRect.y = ballRect.y + ballRect.height * 0.5f - pointerRect.height*0.5f + accelDir.y * ballRect.height*0.5f;
		
		GUI.Label (pointerRect, string.Empty, pointerStyle);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(GlobalData.forceBall==0) {
			setAccelerometer(0f, 0f);
			setOffset=true;
			return;
		}

		if(GlobalData.forceBall<15) {
			setAccelerometer(0f, 0f);
			return;
		}
		if (setOffset) {
			
			// The offset is taken once, on the first frame at or above 15 after forceBall was 0.
			accelDirOffset = normalizeAccel (accelDirOffset);
			
			setOffset = false;
		}
		accelDir = normalizeAccelOffset (accelDir);
		setAccelerometer (1f*accelDir.x, -1f*accelDir.y);

	}
}
