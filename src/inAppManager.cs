/*
 * An empty MonoBehaviour with no state or behaviour.
 */
using UnityEngine;

public class inAppManager:MonoBehaviour{
	public inAppManager(){
		
	}
}
