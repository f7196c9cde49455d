/*
 * Shows a looping hand arrow that slides from a start point to an end point on screen. Its state
 * is static, so the static start and stop calls drive the single component whose Start stored
 * gobj. iTween ValueTo calls myUpdateFunction with each interpolated screen point.
 * myCompleteFunction then queues the same tween again after a one-second pause.
 */
using UnityEngine;
using System.Collections;

public class TouchShootTutorial : MonoBehaviour {

	private static Texture handcursor_tx = null;
	private static Vector3 start_point;
	private static Vector3 current_point;
	private static Vector3 end_point;
	private static Rect handcursor_rect;
	
	private static GameObject gobj;
	private static bool active;
	private static int state;
	
	// Use this for initialization
	void Start () {
		// iTween needs this GameObject to call the callbacks on, so startTutorialAnimation only
		// works after this Start has run.
		gobj = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	

	
	public static void startTutorialAnimation(Vector3 start, Vector3 end){
		
		if(handcursor_tx == null){
			handcursor_tx = (Texture) Resources.Load ("strikerGui/flecha4");
			// The arrow is 8% of the screen width wide, with its height set from the texture's
			// aspect ratio.
			handcursor_rect = new Rect(0.0f, 0.0f, Screen.width* 0.08f, Screen.width* 0.08f*handcursor_tx.height/handcursor_tx.width);
		}
		
		Camera cam = Camera.main;
		start_point = cam.WorldToScreenPoint(start);
		end_point = cam.WorldToScreenPoint(end);
		current_point = new Vector3(start_point.x, start_point.y, start_point.z);
		
		Hashtable ht = new Hashtable();
		       ht.Add("name", "cursor_tutorial");
		  	   ht.Add("from", start_point);
			   ht.Add("to", end_point);
			   ht.Add("time", 2);
		       ht.Add("onupdate", "myUpdateFunction");
		       ht.Add("oncomplete", "myCompleteFunction");
		       ht.Add("easetype", iTween.EaseType.easeInCubic);
		
		iTween.ValueTo(gobj, ht);
		state = 0;
		active = true;
		
	}
	
	public static void stopTutorialAnimation(){
		// The parameterless iTween.Stop is not limited to the cursor_tutorial tween.
		iTween.Stop ();
		active = false;
	}
	
	void OnDestroy() {
		stopTutorialAnimation();
	}
	
	
	public void myUpdateFunction(Vector3 pos) {
		handcursor_rect.x = pos.x - handcursor_rect.width/2.0f;
		// The rect is centred on the point, and y is flipped from screen coordinates (bottom-left
		// origin) to GUI coordinates (top-left origin).
		handcursor_rect.y = Screen.height - pos.y - handcursor_rect.height/2.0f;
	}
	
	public void myStartFunction() {
		state = 0;
	}
	
	public void myCompleteFunction() {
		state = 1;
		handcursor_rect.x = start_point.x - handcursor_rect.width/2.0f;
		handcursor_rect.y = Screen.height - start_point.y - handcursor_rect.height/2.0f;
		
		Hashtable ht = new Hashtable();
		
		       ht.Add("name", "cursor_tutorial");
		  	   ht.Add("from", start_point);
			   ht.Add("to", end_point);
			   ht.Add("time", 2);
		       // During this one-second delay, state stays 1. OnGUI then pins the arrow at the end
		       // point, which replaces the start position set above, until onstart sets state back
		       // to 0.
		       ht.Add("delay", 1);
   		       ht.Add("onstart", "myStartFunction");
		       ht.Add("onupdate", "myUpdateFunction");
		       ht.Add("oncomplete", "myCompleteFunction");
		       ht.Add("easetype", iTween.EaseType.easeInCubic);
		       
		iTween.ValueTo(gobj, ht);
		
	}
	
	void OnGUI() {
		if(active && !GlobalData.pauseState) {
			if(state == 1) {
				handcursor_rect.x = end_point.x - handcursor_rect.width/2.0f;
				handcursor_rect.y = Screen.height - end_point.y - handcursor_rect.height/2.0f;
			}
			GUI.DrawTexture(handcursor_rect, handcursor_tx); 
		}
	}
}
