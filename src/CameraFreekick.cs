/*
 * Runs the free-kick shooting view. Enabling it moves this camera behind the ball, on the side
 * away from the target goal, and switches rendering over from the main camera. While enabled, each
 * Update sends side flags to the native StrikerLogic library and reads one swipe. A press in the
 * lower-middle of the screen starts the swipe, and the release turns the pointed spot and the hold
 * time into a shot vector for setInputsFreeKick. One second after the shot, or ten seconds after
 * enabling, the main camera comes back. The state field goes 0 idle, 1 pressed, 2 shot fired.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class CameraFreekick : MonoBehaviour {

	//velocidad de la fuerza de disparo
	private const int forceMax = 280;
	private const int forceMin = 86;


	//angolo maximo direccional
	private const float maxAngle = 45f/180*Mathf.PI;

	[DllImport("StrikerLogic")]
	private static extern void setInputsFreeKick(float x, float y, float z);
	
	[DllImport("StrikerLogic")]
	private static extern int getHalfValue();
	
	[DllImport("StrikerLogic")]
	private static extern void updateStateFK();

	[DllImport("StrikerLogic")]
	private static extern void setInputsFK (float x, float y, bool push, bool push2);


	/// <summary>
	/// 0 means waiting for a press, 1 means a press was accepted, and 2 means the shot was sent;
	/// disableCameraFreeKick is the only place that resets it to 0.
	/// </summary>
	private int state;
	public float distanceFromBall = 140f;
	public float heightFromGoal = 40f;
	public float heightCamera = 65f;
	private Vector3 initPoint = Vector3.zero;
	private Vector3 endPoint  = Vector3.zero;
	
	private Vector3 aux;
	
	private float initTime;
	private float endTime; 
	private float maxTime;
	
	
	private RaycastHit hit;
	private Ray pointRay;
	
	private bool enabled;
	private GameObject completeBall;
	private GameObject mainCamera;
	private float timeEnabled;
	private bool tutorial_first_time = true;
	
	void Start() {
		completeBall = GameObject.Find("CompleteBall");
		mainCamera = GameObject.Find("Main Camera");

		tutorial_first_time = true;
		
		disableCameraFreeKick();
		
	}
	
	public void enableCameraFreeKick() {
		if(enabled)
			return;
		timeEnabled = Time.realtimeSinceStartup;

		mainCamera.camera.enabled = false;
		enabled = true;
		
		//finding the position of the gol
		if(getHalfValue() == 1)
			GlobalData.destinationGoal = new Vector3(0.0f, 0.0f, 707f);
		else
			GlobalData.destinationGoal = new Vector3(0.0f, 0.0f, -707f);
		
		// The goal's z is +707 or -707 depending on getHalfValue. The goal-to-ball direction,
		// scaled by distanceFromBall and added to the ball, puts the camera 140 units (default)
		// past the ball as seen from the goal, then lifts it to heightCamera.
		aux = completeBall.transform.position - GlobalData.destinationGoal;
		aux = aux.normalized;
		aux = aux*distanceFromBall + completeBall.transform.position;
		
		aux.y = heightCamera;
		
		this.transform.position = aux;
		
		aux = completeBall.transform.position;
		
		aux.y = heightFromGoal;
		
		if(aux != Vector3.zero)
			this.transform.LookAt(aux);
		
		this.camera.enabled = true;

		// The arrow runs from the ball to a point 50 units above the goal and keeps being
		// restarted on each enable until the first press clears tutorial_first_time.
		if (tutorial_first_time) {
			//display the arrow
			aux.x = GlobalData.destinationGoal.x;
			aux.y = GlobalData.destinationGoal.y + 50;
			aux.z = GlobalData.destinationGoal.z;

			TouchShootTutorial.startTutorialAnimation(completeBall.transform.position, aux);
		}
	}
	
	void Update() {
		
		
		if(!enabled)
			return;
		
		// Ten seconds of real time after enableCameraFreeKick, the view closes even if no swipe
		// happened.
		if(timeEnabled + 10.0f < Time.realtimeSinceStartup)
			disableCameraFreeKick();
		
		// aux.x and aux.y become ±1 flags for the goal direction and for the ball's side of x = 0.
		// They are rewritten every frame, so aux holds no shot data until a release.
		if(completeBall.transform.position.x < 0.0) {
			aux.y = 1.0f;
		} else {
			aux.y = -1.0f;
		}
		
		if(GlobalData.destinationGoal.z < 0) {
			aux.x = -1.0f;
		} else {
			aux.x = 1.0f;
		}
		
		//update animation
		setInputsFK(aux.x, aux.y, false, false);

		if(Input.GetMouseButtonDown(0) && state == 0) {

			TouchShootTutorial.stopTutorialAnimation();
			tutorial_first_time = false;

			state = 1;
			initPoint = Input.mousePosition;
			
			// mousePosition starts at the bottom-left. Presses in the top-right 20% corner are
			// dropped, and so are presses outside the middle 30%–70% of the width.
			if(initPoint.x > Screen.width*0.8f && initPoint.y > Screen.height * 0.8f) {
				//mobile pause
				state = 0;
				return;
			} else if(initPoint.x > Screen.width*0.7f || initPoint.x <Screen.width*0.3f) {
				state = 0;
				return;
			}
			initTime = Time.realtimeSinceStartup;

			// Only presses in the lower half of the screen are kept; a press in the upper half
			// goes back to state 0.
			if(!(initPoint.y < Screen.height*0.5f)) {
				state = 0;
			}
			
		}
		
		// A release counts only after an accepted press. setVectorAndForce must run before
		// setInputsFreeKick, because it writes the aux that the call reads.
		if(Input.GetMouseButtonUp(0) && state == 1) {
			state = 2;
			endPoint = Input.mousePosition;
			endTime = Time.realtimeSinceStartup;
			
			
			
			setVectorAndForce();
		
			maxTime = Time.realtimeSinceStartup + 1f;
		
			setInputsFreeKick(aux.x, aux.y, aux.z);
		}
		
		if(state == 2  && maxTime < Time.realtimeSinceStartup) {
			disableCameraFreeKick();
		}
		
		updateStateFK();
		
	}
	
	private void disableCameraFreeKick() {
		state = 0;
		enabled = false;
		this.camera.enabled = false;
		mainCamera.camera.enabled = true;
	}
	
	public bool isDisabled() {
		return !enabled;
	}
	
	//get the relative vector in a plane
	private Vector3 getCorrectedVector(Vector3 result) {
		// A ray up to 1000 units long goes through the pointer; on a miss, the point 1000 units
		// along the camera's forward axis is used. The incoming argument is discarded. The result
		// is taken relative to the ball with y clamped to 0, so the shot never points downward.
		pointRay = this.camera.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(pointRay, out hit, 1000)) {
			result = hit.point;
		} else {
			result = this.transform.position + this.transform.forward * 1000;
		}
		result = result - completeBall.transform.position;
		if(result.y < 0)
			result.y = 0;
		return result;
	}
	
	
	private void setVectorAndForce() {
		//compute time factor
		float time = max(forceMax / max(endTime - initTime + 0.5f, 1), forceMin);
		
		Vector3 vector = Vector3.zero;
		
		vector = getCorrectedVector(vector);
		
		vector.Normalize();
		aux = vector * time;
		
	}
	
	private float max(float a, float b) {
		if(a > b) return a;
		return b; 
	}
	
	private float min(float a, float b) {
		if(a < b) return a; 
		return b; 
	}
}
