/*
 * Flags a keeper trigger hit by the object named ball, which ballPhysics consumes, plus a per-team
 * flag chosen by team.
 */
using UnityEngine;

public class collision : MonoBehaviour {
	public int team = 0;

	private void OnTriggerEnter(Collider collision) {
		string n = collision.name; //Nomes reacciono si es la pilota
		
		if (n != "ball"){
			return;
		}
		
		GlobalData.keeperCollision = true;

		if (team == 0){
			GlobalData.keeperCollisionTeam1 = true;
		}
		else{
			GlobalData.keeperCollisionTeam2 = true;
		}
	}
}
