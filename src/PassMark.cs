using UnityEngine;

public class PassMark : MonoBehaviour {
	
	private float default_scale;
	
	public float speed = 1;
	public float min_scale_percent = 0.1f;
	
	// Use this for initialization
	void Start () {
		default_scale = transform.localScale.x;
	}
	
	// Update is called once per frame
	void Update () {
		float scale = (Mathf.Cos(speed * Time.time) + 1 )/2;
		scale = min_scale_percent  + (scale * (1-min_scale_percent));
		scale = scale * default_scale;

		transform.localScale = new Vector3(scale, scale, scale);
	}
}
