/*
 * Draws a vertical force bar beside a world position during a shot, with a marker that climbs it.
 * isShooting places the bar once per shot and derives two climb speeds from the native cut
 * proportions. OnGUI moves the marker each frame until it reaches the top.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class ShootGUI : MonoBehaviour {
	private Camera cam;
	[DllImport ("StrikerLogic")]
	private static extern float getCutProportion (int team);
	[DllImport ("StrikerLogic")]
	private static extern float getCutProportionFloor (int team);
	private Texture forceBar;
	private Texture forceBarMarker;
	
	private Rect forceBar_rect;
	private Rect forceBarMarker_rect;
	private Vector3 auxV3;
	
	private float y_offset;
	private float speedMarker;
	private float speedFirstHalfMarker;
	
	public static float MAXY = 0.004f;
	public static float MINY = -0.004f;
	public static float HALFY = 0.001f;
	
	private bool enabled;
	// Use this for initialization
	void Start () {
		cam = GameObject.Find("Main Camera").camera;
		
		forceBar = (Texture)Resources.Load ("strikerGui/bar_height_01");
		forceBarMarker = (Texture)Resources.Load ("strikerGui/bar_height_01_marker");
		
		float rect_size = Screen.width * 0.014f;
		forceBar_rect = new Rect(0.0f, 0.0f, rect_size, rect_size*forceBar.height/forceBar.width);
		forceBarMarker_rect = new Rect(0.0f, 0.0f, rect_size, rect_size*forceBarMarker.height/forceBarMarker.width);
		
		// The static defaults are replaced with pixel offsets. MINY is 80% of the marker height,
		// MAXY is the bar height plus 20% of the marker, and HALFY is 62.5% of the way between
		// them.
		MINY = forceBarMarker_rect.height * 0.8f;
		MAXY = forceBar_rect.height  + forceBarMarker_rect.height * 0.2f;
		HALFY = (MAXY - MINY) * 0.625f + MINY;
		
		enabled = false;
	}
	
	public void isShooting(bool shoot, Vector3 enterPosition, float dir, int team) {
		

		if(!shoot) {
			enabled = false;
			return;
		}

		float cut = getCutProportion(team);
		if(cut < 0.0) {
			enabled = false;
			return;
		}

		// While the bar is shown, repeated calls do nothing, so the marker is not reset mid-shot.
		if(enabled)
			return;
		
		
		auxV3 = cam.WorldToScreenPoint(enterPosition);
		
		// GUI y grows downward, so the screen y is flipped and the bar's bottom edge sits at the
		// projected point. With dir = 1 the bar moves three bar widths left.
		auxV3.x = auxV3.x + dir*-3f*forceBar_rect.width;
		
		forceBar_rect.x = auxV3.x;
		forceBar_rect.y = (Screen.height - auxV3.y) - forceBar_rect.height;
		
		forceBarMarker_rect.x = forceBar_rect.x;
		forceBarMarker_rect.y = forceBar_rect.y;
		
		float proporcion;
		// Because of the halving, the marker reaches HALFY after 2 × floor seconds and MAXY after
		// 2 × cut seconds. For example, floor 0.5 and cut 1.0 give 1 s and 2 s.
		float dif = HALFY - MINY;
		proporcion = getCutProportionFloor(team);
		speedFirstHalfMarker = dif / proporcion;
		cut = cut - proporcion;
		dif = MAXY - HALFY;
		speedMarker = dif / cut;
		speedFirstHalfMarker*=0.5f;
		speedMarker*=0.5f;
		
		y_offset = MINY;
		
		enabled = true;
	}
	
	void OnGUI () {
		
		if(!enabled)
			return;
	
		if(y_offset < HALFY) {
			y_offset += Time.deltaTime * speedFirstHalfMarker;
		} else {
			y_offset += Time.deltaTime * speedMarker;
		}
		
		
		if(y_offset > MAXY)
			y_offset = MAXY;
		
		// A larger y_offset raises the marker above the bar's bottom edge.
		forceBarMarker_rect.y = forceBar_rect.yMax - y_offset;
		
		GUI.DrawTexture(forceBar_rect, forceBar);
		GUI.DrawTexture(forceBarMarker_rect, forceBarMarker);
		
		
	}
}
