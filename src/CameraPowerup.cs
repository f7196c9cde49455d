/*
 * Cinematic camera that circles a target on an ellipse, then briefly watches the ball. startCamera
 * enables it and sets the centre and starting angle. Update moves it around the ellipse at
 * min_height using real time, so it is unaffected by timeScale. stopCamera switches to
 * ball-watching, which disables the camera after 2 s.
 */
using UnityEngine;

public class CameraPowerup : MonoBehaviour
{
    public float radius_x = 1200.0f;
    public float radius_z = 1800.0f;
    
    public float speed = 0.3f;

    private float timeNow;
    
    private Vector3 center;
    
    public float min_height = 1100f;
    
    private float offset_angle;
    private float time;
    
    private int state;
    
    private float time_start_follow;

    private Transform ball_position;
    
    // Use this for initialization
    void Start ()
    {
        center = Vector3.zero;
        
        camera.enabled = false;
        ball_position = GameObject.Find("CompleteBall").transform;
    }
    
    public void startCamera(GameObject obj, int half)
    {
        // Calls made while the camera is already running are ignored.
        if(camera.enabled)
        {
            return;
        }
        state = 0;
        timeNow = Time.realtimeSinceStartup;
        center = obj.transform.position;
        camera.enabled = true;
        
        Vector2 p2;
        if(half == 0)
        {
            p2 = new Vector2(0,690);
        }
        else
        {
            p2 = new Vector2(0,-690);
        }
        Vector2 p1 = new Vector2(obj.transform.position.x, obj.transform.position.z);
        // Vector2.Angle gives an unsigned 0-180 degree angle between the target's x/z position and
        // a point on the z axis chosen by half. That angle is shifted by -392 degrees and
        // converted to radians as the orbit's starting phase.
        offset_angle = Vector2.Angle(p1, p2)-180-212;
        offset_angle = offset_angle * Mathf.Deg2Rad;
        time = Time.realtimeSinceStartup;
    }
    
    public void stopCamera()
    {
        // Only the orbit phase can move on to ball-watching.
        if(!camera.enabled || state != 0)
        {
            return;
        }
        time_start_follow = Time.realtimeSinceStartup;
        state = 1;
    }
    // Update is called once per frame
	void Update()
    {
        if(camera.enabled == false)
        {
            return;
        }
        if(state == 0)
        {
            // At speed 0.3 rad/s, one full orbit takes about 2π/0.3 ≈ 21 s.
            float angle = (Time.realtimeSinceStartup - time) * speed;
            transform.position = new Vector3(Mathf.Cos(angle + offset_angle) * radius_x + center.x, min_height, Mathf.Sin(angle + offset_angle) * radius_z + center.z);
            transform.LookAt(center);
        }
        else
        {
            transform.LookAt(ball_position.position);
            float diff = Time.realtimeSinceStartup - time_start_follow;
            if(diff > 2f)
            {
                camera.enabled = false;
            }
        }
	}
}
