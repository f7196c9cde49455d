/*
 * Runs a penalty shoot-out turn by turn. A touch-drag state machine reads a swipe. It turns that
 * swipe into a kick force in GlobalData.penaltyForce or, on the keeping turn, into a dive code in
 * GlobalData.keeperDecision. Update resolves each kick once GlobalData reports a goal or a miss.
 * teamTorn alternates each round: on 0 the player shoots from a swipe near the ball, and on 1 a
 * random AI kick fires after startTime while the player drags from the keeper. reset records the
 * round, flips turns and checks for a winner, after which a result banner shows and the match ends
 * 1.2 seconds later.
 */
using UnityEngine;

public class Control : MonoBehaviour {

	private Vector3 initPoint = Vector3.zero;
	private Vector3 endPoint = Vector3.zero;
	private Vector3 shootEnd = Vector3.zero;
	private Vector3 keeperEnd = Vector3.zero;

	private const int forceMax = 270;
	private const int forceMin = 86;
	private const float maxAngle  = Mathf.PI / 4; // 45 degrees = PI/4

	/// <summary>
	/// Touch state: -1 waits for the finger to lift, 0 waits for a press inside the start area, 1
	/// tracks the drag, and 2 means the kick is in flight until reset puts it back to -1.
	/// </summary>
	private int state = -1;
	private int count = 0;
	private float initTime = 0;
	private float endTime = 0;

	private int teamTorn = 0;

	private bool ai_keeper = true;
	private bool ai_shoot = false;
	private bool has_shot = false;

	private Camera cam;

	private float maxTime = 0;
	private float startTime = 0;
	private float goalTime = 0;

	public GameObject goal;
	public GameObject ball;
	public Texture2D you_win;
	public Texture2D you_lose;


	/// <summary>
	/// Zero while play goes on; once a winner exists it holds the time at which Update ends the
	/// match.
	/// </summary>
	private float timerEnd = 0;

	//Important penalty things
	public GameObject portero;
	public GameObject textgen;
	public GameObject guiPen;
	private GuiControllerPenalties penController;
	
	private void OnApplicationPause(){
		GlobalData.pauseState = true;
	}

	// Use this for initialization
	private void Start () {
		//Mute application music
		MusicSingleton.pauseMusic();

		GlobalData.pauseState = false;
		cam = Camera.main;
		//Analytics report
		mobileIntegration.trackPageView(Application.loadedLevelName);

		//Load ads
		mobileIntegration.showAd();

		Application.targetFrameRate = 60;

		penController = guiPen.GetComponent("GuiControllerPenalties") as GuiControllerPenalties;

		GlobalData.resetPenaltyStats();

		timerEnd = 0;

		// Random.Range with int bounds excludes the upper bound, so only tutorial_goal_1 or
		// tutorial_goal_2 is picked.
		TouchShootTutorial.startTutorialAnimation(GameObject.Find("CompleteBall").transform.position, GameObject.Find("tutorial_goal_"+Random.Range(1,3)).transform.position);

		if (GlobalData.player2_active){
			ai_keeper = false;
		}
	}

	private bool initialized = false;
	private int current_ronda = 0;
	
	// Update is called once per frame
	private void Update () {
		//Auto-hide ad after 15 seconds
		mobileIntegration.autoHideAd(15f);

		if (timerEnd != 0 && timerEnd < Time.realtimeSinceStartup){
			MusicSingleton.playMusic();
			GlobalData.EndMatch();
			return;
		}
		else if(timerEnd > Time.realtimeSinceStartup){
			return;
		}

		//Victory manage
		if (goalTime < Time.realtimeSinceStartup){
			// The final banner set in reset stays visible because Update returns above while
			// timerEnd is pending.
			goal.renderer.enabled = false;
		}
		
		if (GlobalData.penaltyGoal && goalTime == 0 ){
			goalTime = Time.realtimeSinceStartup + 1.2f;
			goal.renderer.enabled = true;
			goal.animation.Stop();
			goal.animation.Play();
		}

		//Pause
		if (Input.GetKeyDown(KeyCode.Escape) || (Input.GetKeyDown(KeyCode.Menu))){
			GlobalData.pauseState = !GlobalData.pauseState;
		}

		if (GlobalData.pauseState){
			return;
		}
		updateMobile();

		//End Shoot If Time is out
		if (ai_shoot || state == 2){
			if (maxTime < Time.realtimeSinceStartup){
				if (GlobalData.penaltyOut || GlobalData.penaltyGoal){
					penController.updateGui();
					reset();
				}
			}
			if ((Input.GetMouseButtonDown(0))){
				if (GlobalData.penaltyOut || GlobalData.penaltyGoal){
					penController.updateGui();
					reset();
				}
			}
		}

		// setVectorAndForceAI ignores repeated calls through has_shot, so the AI kicks once, 2
		// seconds after reset.
		if (teamTorn != 0 && startTime < Time.realtimeSinceStartup){
			setVectorAndForceAI();
		}
	}

	private void updateMobile() {
		// Waiting for release stops a press still held from the previous round from starting a new
		// drag.
		if (state == -1){
			if (!Input.GetMouseButton(0)){
				state = 0;
			}
		}
		else if (state == 0) {
			if (Input.GetMouseButtonDown(0)) {
				Rect shootArea;

				// The start area scales with screen width: at 800 pixels it is 96, a 192-pixel
				// square around the ball; Rect uses a top-left origin, hence the flipped y.
				float area = Screen.width * 0.12f;

				//mirem si el punt inicial es correcte
				if (teamTorn == 0) {
					Vector3 punt = cam.WorldToScreenPoint(ball.transform.position);

					shootArea = new Rect(punt.x - area,
					                     Screen.height - punt.y - area,
					                     area * 2, area * 2);
				}
				else {
					Vector3 punt = cam.WorldToScreenPoint(portero.transform.position);
					
					shootArea = new Rect(punt.x - area,
					                     Screen.height - punt.y - 4 * area,
					                     area * 2, area * 4);
				}

				initPoint = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

				if (shootArea.Contains(initPoint)) {
					//estem per sobre del cercle començem el chut
					
					TouchShootTutorial.stopTutorialAnimation();

					state = 1;
					
					// initPoint goes back to bottom-origin y so it matches Input.mousePosition,
					// which endPoint uses.
					initPoint.y = Screen.height - initPoint.y;
					initTime = Time.realtimeSinceStartup;
				}
			}
		}
		else if (state == 1) {
			if (Input.GetMouseButtonUp(0)) {
				//ha deixat anar la touch, calculem el força i angle aquí

				state = 2;
				
				endPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				endTime = Time.realtimeSinceStartup;

				if (teamTorn == 0){
					setVectorAndForce();
				}
				else {
					setVectorAndForceAI();
					setVectorForceAndKeeperDir();
				}
				
				GlobalData.penaltyShoot = true;
				maxTime = Time.realtimeSinceStartup + 5;
			}
		}
	}

	private void updateConsole() {
	}
	
	private void reset(){
		// Stats are recorded for the turn that just ended, so this must run before teamTorn flips.
		GlobalData.updatePenaltyStatus(teamTorn);

		GlobalData.penaltyForce = Vector3.zero;
		GlobalData.penaltyShoot = false;
		state = -1;
		GlobalData.penaltyGoal = false;
		GlobalData.penaltyOut = false;
		teamTorn = (teamTorn + 1) % 2;
		GlobalData.keeperControlled = teamTorn == 1;
		GlobalData.keeperDecision = -1;
		goalTime = 0;

		//Check winning
		int winner = GlobalData.checkPenaltyResult();
		// -1 means nobody has won yet; 0 shows the win texture, and penalty_winner is stored
		// 1-based.
		if (winner != -1){
			GlobalData.penalty_winner = winner+1;
			//Show finalscreen
			timerEnd = Time.realtimeSinceStartup + 1.2f;
			goal.renderer.enabled = true;

			if (winner == 0){
				//Win
				goal.renderer.material.mainTexture = you_win;
			}
			else{
				//Lose
				goal.renderer.material.mainTexture = you_lose;
			}

			goal.animation.Stop();
			goal.animation.Play();
		}

		startTime = Time.realtimeSinceStartup + 2f; //Delay attack incomming
		current_ronda++;
		ai_shoot = false;
		has_shot = false;
	}

	private void setVectorForceAndKeeperDir(){
		float s;

		// s is the horizontal drag in pixels. Past 20 either way gives a side dive; otherwise an
		// upward drag over 20 gives a low dive. A drag from x 300 to 250 gives -50, so the
		// decision is 5.
		s = endPoint.x - initPoint.x;
		GlobalData.keeperDecision = 0;

		if (s < -20){
			GlobalData.keeperDecision = 5; //Left
		}
		else if (s > 20){
			GlobalData.keeperDecision = 6; //Right
		}
		else if (endPoint.y - initPoint.y > 20){
			GlobalData.keeperDecision = 4; //Low
		}
	}

	private void setVectorForceAndKeeperDirConsole(){
	}
	
	private void setVectorAndForceAI() {
		Vector3 dir;
		
		float sizePowerBar = 0;

		//Nomes calculem un cop el chut
		if (!has_shot){
			GlobalData.penaltyShoot = true;
			
			// Elevation is 0 to 44 whole degrees in radians; under PI/32 (about 5.6 degrees) it
			// becomes a ground shot. The strength below lies between 180 and 240.
			float pAngleShoot = (int)(Random.value * 100) % 45;
			pAngleShoot = (pAngleShoot / 180) * Mathf.PI;
			
			if (pAngleShoot < Mathf.PI / 32){
				pAngleShoot = 0;
			}

			dir = Vector3.zero;
			dir.x = Random.value - 0.5f;
			dir.z = 1;
			
			if (pAngleShoot != 0){
				dir.y = dir.z * Mathf.Tan(pAngleShoot);
			}
			else{
				dir.y = 0;
			}
			
			dir.Normalize();
			
			sizePowerBar = Random.value * 60 + 180;
			
			GlobalData.penaltyForce = dir * sizePowerBar;

			has_shot = true;
			ai_shoot = true;
		}
	}
	
	private void setVectorAndForce() {
		float vpoint;

		// Duration plus 0.5 s, at least 1, divides 270, with 86 as the floor. A 0.3 s swipe gives
		// 270, a 1 s swipe 180, and a 3 s swipe 77, raised to 86.
		vpoint = max(forceMax/ max((endTime - initTime + 0.5f), 1),forceMin);

		float angulo = 0;
		
		// Only upper-half releases lift the ball. At 75% height the angle is PI/8; at 55% it is
		// about 0.079, under PI/32, so the shot stays flat.
		if (endPoint.y > Screen.height / 2){
			angulo = min(maxAngle, maxAngle *(endPoint.y * 2 - Screen.height) / Screen.height);

			if (angulo < Mathf.PI / 32){
				angulo = 0;
			}
		}

		Vector3 dir = Vector3.zero;
		dir.x = (endPoint.x - initPoint.x) / Screen.width;
		dir.z = (endPoint.y - initPoint.y) / Screen.height;

		if (angulo != 0){
			dir.y = dir.z * Mathf.Tan(angulo);
		}
		else{
			vpoint *= 0.8f;
			dir.y = 0;
		}

		dir.Normalize();

		GlobalData.penaltyForce = dir * vpoint;

		// Forward force is held at 80 or more, so any swipe heads toward the goal.
		GlobalData.penaltyForce.z = max(80, GlobalData.penaltyForce.z);

		// With z 80 and x 200 the cap is about 81.6, so x drops to 81.6; with z 100 and x 50 the
		// cap is about 402, and x is unchanged.
		float threshold = 205 * (GlobalData.penaltyForce.z / (1 + Mathf.Abs(GlobalData.penaltyForce.x)));

		GlobalData.penaltyForce.x = min(GlobalData.penaltyForce.x, threshold);
		GlobalData.penaltyForce.x = max(-threshold, GlobalData.penaltyForce.x);
	}

	private void setVectorAndForceConsole() {
	}
	
	private float max(float a, float b){
		return (a > b) ? a : b;
	}
	
	private float min(float a, float b){
		return (a < b) ? a : b;
	}

}
