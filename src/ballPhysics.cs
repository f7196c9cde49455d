/*
 * Moves the ball with its own physics rather than the engine's. On the first frame after
 * GlobalData.penaltyShoot turns on, it converts GlobalData.penaltyForce into a launch velocity.
 * Each later frame picks rolling friction, or air drag plus gravity, then tests the step against
 * the keeper flag and the goal and wall surfaces. It then bounces off the ground and advances the
 * position. checkStatus writes the goal or miss flags that Control waits for, and while no kick is
 * pending the ball is put back at its start spot.
 */
using UnityEngine;

public class ballPhysics : MonoBehaviour {

	private const float weight = 0.43f;
	private const float gravity = 9.8f;
	/// <summary>
	/// Weight force is 0.43 × 9.8 ≈ 4.21; friction and the vertical limit are built from it.
	/// </summary>
	private const float weightForce = weight * gravity;

	private const float radius = 0.4f;

	private const float PI = Mathf.PI;
	
	//Coeficient de restitució del terra
	private const float coefficientOfRestitution = 0.7f;
	private const float S = 0.0001763f;

	private plane net0, net1, net2, net3;
	private plane spotWall, publicWall, pal_esq, pal_dret, travesser;

	public GameObject arrow;
	public AudioController audioController;

	private Vector3 force = Vector3.zero;
	private Vector3 magnusForce = Vector3.zero;

	private float initialY;

	private GameObject ball;
	private GameObject shadowBall;

	private Vector3 acceleration = Vector3.zero;
	private Vector3 desacceleration = Vector3.zero;
	private Vector3 velocity = Vector3.zero;
	private Vector3 angularVelocity = Vector3.zero;

	private Vector3 origin;
	private Vector3 destination;
	private Vector3 position = Vector3.zero;
	private Vector3 reset = Vector3.zero;

	private static float[,] dragForce = new float[,] {{0, 0},
												   {5, 0.5f},
												   {10, 1},
												   {15, 2},
												   {20, 4},
												   {25, 1},
												   {30, 2},
												   {35, 3},
												   {40, 4}};
	
	private void Start () {
		
		GlobalData.keeperCollision = false;

		ball = GameObject.Find("CompleteBall/ball");
		shadowBall = GameObject.Find("CompleteBall/shadow_01");

		reset = transform.position;

		// The resting height doubles as ground level in checkFloor and the rolling test.
		initialY = transform.position.y;

		position = transform.position;
		
					//point0,					point1,					point2,					point3
		
			//Red net
		net0 = new plane( new Vector3(77, 60, 691),new Vector3(77, 60, 730),new Vector3(79, 0, 691),new Vector3(79, 0, 730) );
		
		net1 = new plane( new Vector3(-77, 60, 691),new Vector3(-77, 60, 730),new Vector3(-79, 0, 691),new Vector3(-79, 0, 730) );
		//
		net2 = new plane( new Vector3(-77, 60, 730),new Vector3(-77, 0, 740),new Vector3(77, 60, 740),new Vector3(77, 0, 740) );
		//
		net3 = new plane( new Vector3(-77, 60, 720),new Vector3(-77, 60, 691),new Vector3(77, 62, 730) ,new Vector3(77, 62, 691) );
		//
		////Green wall of penalties
		spotWall = new plane( new Vector3(-500, 21, 741),new Vector3(-500, 0, 746),new Vector3(500, 21, 741),new Vector3(500, 0, 746));
		spotWall.soft = 0.95f;
		//
		////Stands wall
		publicWall = new plane ( new Vector3(-500, 500, 850),new Vector3(-500, 0, 850),new Vector3(500, 500, 1850),new Vector3(500, 0, 1850) );
		publicWall.soft = 0.50f;

			//LEFTPAL
		pal_esq = new plane(-81,-10,686,-73,63,692);
			pal_esq.soft = 0.90f;
			//RIGHTPAL		   
		pal_dret = new plane(72,-10,686,80,63,692);
			pal_dret.soft = 0.90f;
			//TOPPAL
		travesser = new plane(-81,56,686,80,63,692);
			travesser.soft = 0.90f;

		float area = 0;
		angularVelocity = new Vector3(0,1,0) * area / radius;
	}
	
	
	private void Update() {
		if (!GlobalData.keeperControlled && !GlobalData.penaltyShoot){
			arrow.transform.renderer.enabled = true;
		}
		else{
			arrow.transform.renderer.enabled = false;
		}

		if (GlobalData.pauseState) {
			return;
		}

		if (GlobalData.penaltyShoot == false){
			transform.position = reset;
			destination = reset;
			destination.y = initialY;
			transform.position = destination;
			acceleration = Vector3.zero;
			desacceleration = Vector3.zero;
			position = shadowBall.transform.position;
			position.y = radius;
			shadowBall.transform.position = position;

			start = 0;
			return;
		}
		
		// start stays 0 until a kick begins and is cleared between kicks, so the launch happens
		// once per kick.
		if ( start == 0 ) {
			force = GlobalData.penaltyForce;
			
			// The force acts for 0.075 s: a force of 200 gives an acceleration of about 465 and a
			// launch speed of about 34.9.
			acceleration = force / weight;
			velocity = acceleration * 0.075f; //Integral of acceleration between 0 and 0.075f (When the ball stop in player)
			start = 1;
		}
		
		origin = transform.position;
		
		// Zero vertical speed at ground height means rolling. Friction gives 0.5 × 4.21 / 0.43 =
		// 4.9 against the motion, and the check below stops the ball instead of reversing it.
		if (velocity.y == 0 && transform.position.y == initialY) {
			desacceleration = getFrictionForce() / weight;
			// Friction stops the ball; it never turns it back.
			if (desacceleration.magnitude * Time.deltaTime >= velocity.magnitude) {
				velocity = Vector3.zero;
			}
		}
		else {
			desacceleration.x = 0;
			desacceleration.y = 0;
			desacceleration.z = 0;

			desacceleration += getDragForce() / weight;
			desacceleration.y -= gravity;
			
			// Downward acceleration is limited to 1.8 g, about -17.64.
			if (desacceleration.y < -1.8f * weightForce / weight) {
				desacceleration.y = -1.8f * weightForce / weight;
			}
		}
		
		//If stop
		if (velocity.sqrMagnitude < 0.0001f){
			velocity = Vector3.zero;
			acceleration = Vector3.zero;
			desacceleration = Vector3.zero;
			GlobalData.penaltyOut = GlobalData.penaltyGoal ? false : true;
		}
		
		if (angularVelocity != Vector3.zero){
			magnusForce = Vector3.Cross(angularVelocity, velocity) * S;
			desacceleration += magnusForce / weight;
		}
		
		position = transform.position;
		// Positions move 10 world units per velocity unit. This step only gives a tentative
		// destination for the collision tests; the real step below uses the velocity after
		// collisions, bounce and acceleration.
		position.x += 10*(velocity.x * Time.deltaTime);
		position.z += 10*(velocity.z * Time.deltaTime);
		position.y += 10*(velocity.y * Time.deltaTime);
		destination = position;

		checkCollisions2(origin, destination, velocity);
		checkFloor();

		velocity = velocity + desacceleration * Time.deltaTime;
		
		position = transform.position;
		position.x += 10*(velocity.x * Time.deltaTime);
		position.y += 10*(velocity.y * Time.deltaTime);
		position.z += 10*(velocity.z * Time.deltaTime);

		destination = position;
		transform.position = position;

		position = shadowBall.transform.position;
		position.y = radius;
		shadowBall.transform.position = position;
		
		if (velocity.magnitude > 3){
			rotateBall();
		}

		checkStatus();
	}
	
	private void checkStatus(){
		// Inside the goal box, z 690..721 and x -74..74, a ball below height 55 is a goal.
		// Elsewhere past z 690 it is a miss. Each flag is set only while the other is unset, so
		// the first outcome sticks.
		if (transform.position.z > 690) {
			if (transform.position.z < 721) {
				if (transform.position.x < 74) {
					if (transform.position.x > -74) {
						if (transform.position.y < 55) {
							GlobalData.penaltyGoal = GlobalData.penaltyOut ? false : true;
						}
						else {
							GlobalData.penaltyOut = GlobalData.penaltyGoal ? false : true;
						}
					}
					else{
						GlobalData.penaltyOut = GlobalData.penaltyGoal ? false : true;
					}
				}
				else{
					GlobalData.penaltyOut = GlobalData.penaltyGoal ? false : true;
				}
			}
			else{
				GlobalData.penaltyOut = GlobalData.penaltyGoal ? false : true;
			}
		}

		// A ball coming back below z 680, or leaving z 535 or x ±80, is a miss.
		if (velocity.z < 0) {
			if (transform.position.z < 680) {
				GlobalData.penaltyOut = GlobalData.penaltyGoal ? false : true;
			}
		}
		
		if (transform.position.z < 535 || transform.position.x < -80 || transform.position.x > 80) {
			GlobalData.penaltyOut = GlobalData.penaltyGoal ? false : true;
		}
	}
	
	private Vector3 getFrictionForce(){
		float modul = 0.5f * weightForce;
		Vector3 dir = -velocity.normalized;
		dir.y = 0;
		return dir * modul;
	}
	
	private Vector3 getDragForce(){
		int i;
		float modul = 4;
		Vector3 dir = -velocity.normalized;
		
		// Uses the first row whose speed threshold exceeds the speed, or 4 above speed 40. At
		// speed 12 that row is 15, giving 2.
		for (i = 0; i < 9; i++){
			modul = dragForce[i,1];
			if(dragForce[i, 0] * dragForce[i, 0] > velocity.sqrMagnitude){
				return dir * modul;
			}
		}
		
		return dir * modul;
	}
	
	private void checkFloor(){
		if ( velocity.y == 0 ){
			//no hay choque
			return;
		}
		if (transform.position.y < initialY) {
			// A ground hit keeps 70% of the velocity. Falling at -5 becomes 3.5 upward with the
			// ball mirrored above ground; at -1.2 it becomes -0.84, which is under 1, so the ball
			// settles and rolls.
			velocity = velocity * coefficientOfRestitution;
			
			if (Mathf.Abs(velocity.y) > 1) {
				velocity.y = -velocity.y;
				
				position = transform.position;
				position.y = initialY - (position.y - initialY);
				transform.position = position;
			}
			else {
				velocity.y = 0;
				desacceleration.y = 0;
				
				position = transform.position;
				position.y = initialY;
				transform.position = position;
			}
		}
	}
	
	private void checkCollisions2(Vector3 origin, Vector3 destination, Vector3 vel){
		// The keeper flag is consumed once here. Sideways direction is kept, forward direction is
		// reversed, and 30% of the ground speed remains: (10, 40) in x and z becomes (3, -12).
		if (GlobalData.keeperCollision == true){
			GlobalData.keeperCollision = false;
			float collisionAngle;
			Vector2 v;
			v.x = velocity.x;
			v.y = velocity.z;
			float modul = v.magnitude;
			
			collisionAngle = angle(v.y, v.x);
			collisionAngle += PI;
			
			velocity.x = (-Mathf.Cos(collisionAngle)) * modul * 0.3f;
			velocity.z = ( Mathf.Sin(collisionAngle)) * modul * 0.3f;
		}
		else{
			// Surfaces are tested in this order, and each hit passes its new velocity on to the
			// next test.
			if (travesser.checkCollision(origin, destination, vel) == true){
				velocity = travesser.new_velocity;
				vel = travesser.new_velocity;
				destination = travesser.new_destination;
			}

			if (pal_dret.checkCollision(origin, destination, vel) == true){
				velocity = pal_dret.new_velocity;
				vel = pal_dret.new_velocity;
				destination = pal_dret.new_destination;
			}

			if (pal_esq.checkCollision(origin, destination, vel) == true){
				velocity = pal_esq.new_velocity;
				vel = pal_esq.new_velocity;
				destination = pal_esq.new_destination;
			}

			if (net0.checkCollision(origin, destination, vel) == true){
				velocity = net0.new_velocity;
				vel = net0.new_velocity;
				destination = net0.new_destination;
			}

			if (net1.checkCollision(origin, destination, vel) == true){
				velocity = net1.new_velocity;
				vel = net1.new_velocity;
				destination = net1.new_destination;
			}

			if (net2.checkCollision(origin, destination, vel) == true){
				velocity = net2.new_velocity;
				vel = net2.new_velocity;
				destination = net2.new_destination;
			}

			if (net3.checkCollision(origin, destination, vel) == true){
				velocity = net3.new_velocity;
				vel = net3.new_velocity;
				destination = net3.new_destination;
			}

			if (spotWall.checkCollision(origin, destination, vel) == true){
				velocity = spotWall.new_velocity;
				vel = spotWall.new_velocity;
				destination = spotWall.new_destination;
			}

			if (publicWall.checkCollision(origin, destination, vel) == true){
				velocity = publicWall.new_velocity;
				vel = publicWall.new_velocity;
				destination = publicWall.new_destination;
			}
		}
	}
	
	private void rotateBall(){
		Vector3 vel = velocity;
		
		if (Time.deltaTime <= 0){
			return;
		}
		
		// Spin grows with speed over frame time; it is called only above speed 3.
		float amount = vel.magnitude/Time.deltaTime;

	
		ball.transform.Rotate(amount/50, 0 , 0);
		
	}
	
	private static float angle(float incy, float incx){
		return Mathf.Atan2(incy, incx);
	}
	
	private static float angle(float y1, float x1, float y2, float x2){
		return angle((y2-y1), (x2-x1));
	}

	int start;
	bool[] netTouch = new bool[4];
	bool[] barTouch = new bool[3];
}
