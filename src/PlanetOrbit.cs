/*
 * Keeps this camera on a sphere around target, turned by the angles x and y at the current
 * distance, and shifts it 60 units to its own right every LateUpdate. jump uses iTween to move
 * both angles from their current values to new ones over two seconds, and iTween feeds
 * planetAnimUpdate progress from 0 to 1.
 */
using UnityEngine;

public class PlanetOrbit : MonoBehaviour
{
	public Transform target;
	private float y;
	private float sx, sy;
	private float nx, ny;
	/// <summary>
	/// Stays 10 until the first jump sets it from planetAnimUpdate.
	/// </summary>
	private float distance = 10.0f;
	private float xSpeed = 250.0f;
	private float ySpeed = 120.0f;
	private float yMinLimit = -90f;
	private float yMaxLimit = 90f;
	private float x = 180;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{

	}
	
	public void jump (float newx, float newy)
	{
		nx = newx;
		ny = newy;
		// The start angles are captured so each update interpolates from where the camera was.
		sx = x;
		sy = y;
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0f, "to", 1f, "onupdate", "planetAnimUpdate", "time", 2, "easetype", "easeInOutCubic"));
	}

	/// <summary>
	/// The angles move linearly with progress, while the distance rises from 410 to 450 at the
	/// halfway point and falls back to 410, so the camera pulls out and back in. At progress 0.25
	/// the distance is 430.
	/// </summary>
	void planetAnimUpdate(float progress){
		float mindist = 40f;
		float basedist = 410f;
		x = sx + (nx - sx) * progress;
		y = sy + (ny - sy) * progress;
		if(progress<.5f)
			distance=basedist +  mindist * progress / .5f;
		else
			distance=basedist +  mindist - mindist * (progress-.5f) / .5f;
	}
	
	void LateUpdate ()
	{
		if (target) {
			// Pitch is wrapped once if beyond ±360 and then limited to -90..90; x has no limit.
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
            
			transform.rotation = rotation;
			transform.position = position;
			transform.position += transform.right * 60f;
		}
	}
    
	static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}
}
