/*
 * Moves the goalkeeper once a kick is taken. While no kick is pending, Update parks it at its
 * start position facing the shooter. After a short delay, updatePosition picks one dive: the
 * player's choice from GlobalData.keeperDecision, or one that getCorrectJump predicts from the
 * kick force. selectDecision turns that dive into an animation, a speed and two timers.
 * timeAtSpeed bounds the sideways slide of a dive, and blocketTime bounds the time before the
 * keeper reacts again, when it celebrates, laments or runs toward the ball.
 */
using UnityEngine;

public class GateKeeperAI : MonoBehaviour {
	public AnimationController animation;
	public float speed;
	public const float speedStopped = 0.0f;
	public const float speedLateralSave = 70.0f;
	public const float speedRunning = 60.0f;

	private Vector3 auxiliar = Vector3.zero;

	private float timeStart = 0;

	private Vector3 dir = Vector3.zero;
	
	private float blocketTime = 0;
	private float timeAtSpeed = 0;

	public GameObject ball;
	
	private Vector3 initialPos;

	private float xDest;
	private float zDest;

	public GameObject arrow;
	private bool firstSelect = false;
	private int current_ronda = 0;
	
	private void setAction( int id ){
		animation.setStateKeeper( id );
	}
	
	/// <summary>
	/// The target is clamped to x -80..80 and z 612..690, and dir keeps only the horizontal unit
	/// direction toward it.
	/// </summary>
	private void setDestination( float x, float z ){
		xDest = x;
		if (xDest < -80){
			xDest = -80;
		}
		if (xDest > 80){
			xDest = 80;
		}
		zDest = z;
		if (zDest < 612){
			zDest = 612;
		}
		if (zDest > 690){
			zDest = 690;
		}

		transform.LookAt(new Vector3(xDest, transform.position.y, zDest));

		dir.x = xDest - transform.position.x;
		dir.z = zDest - transform.position.z;

		dir.Normalize();
	}
	
	private void updatePosition(){
		//Check if shooter has not shoot and console is not draggin mouse 
		if (GlobalData.keeperDecision == -1 && GlobalData.keeperControlled){
			return;
		}
		
		// firstSelect makes the dive choice once per kick; Update clears it between kicks.
		if (GlobalData.keeperControlled && !firstSelect){
			setAction( AnimationController.KEEPER_STOPPED ); //Ready
			selectDecision(GlobalData.keeperDecision);
			
			firstSelect = true;
			return;
		}
		else if (blocketTime < Time.realtimeSinceStartup && !firstSelect && !GlobalData.keeperControlled){
			blocketTime = 0;
			setAction( AnimationController.KEEPER_STOPPED ); //Ready
			selectDecision(-1);
			
			firstSelect = true;
			return;
		}
		else if (timeAtSpeed > Time.realtimeSinceStartup && timeAtSpeed != 0){
			auxiliar = transform.position;
			auxiliar.x += (speed * Time.deltaTime);
			transform.position = auxiliar;
			
			return;
		}
		else{
			if (blocketTime < Time.realtimeSinceStartup){
				if (GlobalData.penaltyGoal){
					//Goal
					setAction( AnimationController.KEEPER_SORROW );
					return;
				}
				else if (GlobalData.penaltyOut) {
					//OUT
					setAction( AnimationController.KEEPER_CELEBRATION );
					return;
				}
				else{
					// Past z 690 the ball is behind the line, so the keeper stops chasing;
					// otherwise it re-targets the ball while more than 5 units from its
					// destination.
					if (ball.transform.position.z > 690){
						setAction( AnimationController.KEEPER_STOPPED ); //Ready
						speed = speedStopped;
					}
					else if (getDistance(xDest, zDest) > 5){
						speed = speedRunning;

						//Correrem al finalizar el tancament
						setAction( AnimationController.KEEPER_RUNNING ); //Run
						setDestination(ball.transform.position.x, ball.transform.position.z);
					}
					else{
						speed = speedStopped;
						setAction( AnimationController.KEEPER_STOPPED ); //Ready
					}
				}
				
				auxiliar = transform.position;
				auxiliar.x += (dir.x * speed * Time.deltaTime);
				auxiliar.z += (dir.z * speed * Time.deltaTime);
				transform.position = auxiliar;
			}
		}
	}
	
	private float getDistance(){
		return (ball.transform.position - transform.position).magnitude;
	}
	
	private float getDistance(float x, float z){
		auxiliar = Vector3.zero;
		auxiliar.x = x;
		auxiliar.z = z;
		
		return (auxiliar - transform.position).magnitude;
	}
	
	private int getCorrectJump(){
		float m;
		float zpos;
		
		zpos = transform.position.z;
		
		float _incy;
		float _incx;
		float x;
		float x_;

		_incy = GlobalData.penaltyForce.z;

		// A near-zero forward force would make the slope blow up, so the keeper dives low instead.
		if (Mathf.Abs( _incy ) < 0.01f ){
			return 4; //Jump low
		}

		// Projects the kick's straight ground path to the keeper's depth. With m 0.25, the ball at
		// x 0, z 600 and the keeper at x 0, z 680, x_ is 20, more than 10, so it dives right (6).
		m = GlobalData.penaltyForce.x / _incy;

		x = ball.transform.position.x - (m * ball.transform.position.z);
		x_ = m * zpos + x;

		_incx = x_ - transform.position.x;

		if (_incx < -10){
			//Jump left
			return 5;
		}
		else if (_incx > 10){
			//Jump right
			return 6;
		}
		else {
			// A central kick is caught only if the ball is within 60 units and the vertical force
			// is under 30.
			if (getDistance() < speedRunning && GlobalData.penaltyForce.y < 30){
				//Pick the ball
				return 0;
			}
			else {
				//Jump low
				return 4;
			}
		}
	}

	private void selectDecision(int result){
		if (result == -1){
			result = getCorrectJump();
		}
		
		//Its correct but when it will be near
		if ( result == 0 ){
			//Get ball close
			blocketTime = Time.realtimeSinceStartup + 0.5f;
			setDestination( ball.transform.position.x, ball.transform.position.z);
			setAction( AnimationController.KEEPER_RUNNING ); //Run
			speed = speedRunning;
			timeAtSpeed = 0;
		}
		else if (result == 5){
			//Jump left
			setAction( result );
			// A dive slides for 0.55 s and blocks new reactions until 1.14 s.
			speed = -speedLateralSave;
			blocketTime = Time.realtimeSinceStartup + 1.14f;
			timeAtSpeed = Time.realtimeSinceStartup + 0.55f;
		}
		else if (result == 6){
			//Jump right
			setAction( result );
			speed = speedLateralSave;
			blocketTime = Time.realtimeSinceStartup + 1.14f;
			timeAtSpeed = Time.realtimeSinceStartup + 0.55f;
		}
		else{
			//Its ok
			setAction( result );
			speed = speedStopped;
			blocketTime = Time.realtimeSinceStartup + 1f;
			timeAtSpeed = 0;
		}
	}
	
	private void Start () {
		initialPos = transform.position;
		current_ronda = 0;

	}
	
	private void Update () {
		//Check to show here
		if (GlobalData.keeperControlled && !GlobalData.penaltyShoot){
			arrow.transform.renderer.enabled = true;
		}
		else{
			arrow.transform.renderer.enabled = false;
		}

		if (GlobalData.pauseState) {
			return;
		}
		
		// Between kicks the keeper is reset every frame and faced toward -z; timeStart is pushed
		// 0.05 s ahead so movement begins just after the kick.
		if (GlobalData.penaltyShoot == false){
			blocketTime = 0;
			speed = speedStopped;
			setAction( AnimationController.KEEPER_STOPPED ); //Ready
			firstSelect = false;
			transform.position = initialPos;
			transform.LookAt(new Vector3(initialPos.x, transform.position.y, initialPos.z-10));
			timeStart = Time.realtimeSinceStartup + 0.05f;

			// The keeping tutorial plays only on the first round the player keeps.
			if (current_ronda == 0 && GlobalData.keeperControlled){
				TouchShootTutorial.startTutorialAnimation(transform.position, GameObject.Find("tutorial_goal_"+Random.Range(1,3)).transform.position);
				current_ronda++;
			}

			return;
		}
		
		//Doblat per evitar caigudes sobtades
		if (GlobalData.penaltyShoot && (timeStart == 0)){
			timeStart = Time.realtimeSinceStartup + 0.1f;
		}

		if (GlobalData.penaltyShoot && (timeStart < Time.realtimeSinceStartup)){
			updatePosition();
		}
	}
	
}
