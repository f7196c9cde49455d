/*
 * While the mouse button or touch is held, a trail object follows the pointer. One instance of
 * trailObject is created at start at this camera's position and is hidden between presses.
 */
using UnityEngine;

public class FingerTrail : MonoBehaviour {

	public GameObject trailObject;

	private GameObject internalObject;
	private Transform trailTransform;
	private Vector3 auxPosition;

	private bool clic;
	// Use this for initialization
	void Start () {
		clic = false;
		internalObject = (GameObject) Instantiate(trailObject, camera.transform.position, camera.transform.localRotation);
		trailTransform = internalObject.transform;
		trailTransform.renderer.enabled = false;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetMouseButtonDown(0)) {
			trailTransform.renderer.enabled = true;
			trailTransform.rotation = camera.transform.rotation;
			clic = true;
			
		} else if(Input.GetMouseButtonUp(0)) {
			trailTransform.renderer.enabled = false;
			clic = false;
		}
		if(clic) {
			
			auxPosition = Input.mousePosition;
			// The depth given to ScreenToWorldPoint is ten times the z part of the camera's
			// forward vector, so the trail sits 10 units away only when the camera faces along +z.
			auxPosition.z = camera.transform.forward.z*10;
			
			auxPosition = camera.ScreenToWorldPoint(auxPosition); 
		
			trailTransform.position = auxPosition;
		}
	}
}
