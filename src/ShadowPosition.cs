using UnityEngine;

public class ShadowPosition : MonoBehaviour {

	public Transform reference;

	private float default_y;

	// Use this for initialization
	void Start () {
		default_y = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 vector = reference.position;
		vector.y = default_y;
		transform.position = vector;
	}
}
