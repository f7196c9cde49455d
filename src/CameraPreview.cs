/*
 * Intro flyover at scene start that sets the static is_active flag, which AnimationController
 * reads to pause head tracking. Stages are timed in real seconds: an animation clip for 4 s, a
 * fixed pose drifting along -z at 8 units/s until 20 s, then a pose drifting along +x at 12
 * units/s. It closes at 28 s or on a click or button A. closeIntro hides it, shows an ad and
 * clears GlobalData.introScene.
 */
using UnityEngine;
using System;

public class CameraPreview : MonoBehaviour
{
    public static bool is_active = true;
    private float timeNow;
    
    private Transform sostre;
    
    private int init;
    private int changed;
    
    void Start()
    {
        is_active = true;
        transform.gameObject.SetActiveRecursively(true);
        animation.Play();
        
        GameObject sostre_go = GameObject.Find("sostre_grades");
        if(sostre_go != null)
        {
            sostre = sostre_go.transform;
        }
    }
    
	void Update ()
    {
        if(GlobalData.state ==  GameState.Career)
        {
            // In career mode, the intro is skipped once play is past the first minute part or the
            // first part.
            if(CareerConfig.minutePart > 0 || CareerConfig.part > 1)
            {
                closeIntro();
                return;
            }
        }
        if(sostre != null)
        {
            sostre.renderer.enabled = true;
        }
        // For the first three frames, timeNow is only reset, so the stage timing counts from the
        // third Update.
        if(init < 3)
        {
            timeNow = Time.realtimeSinceStartup;
            init++;
            return;
        }
        if(changed == 0)
        {
            if(Time.realtimeSinceStartup - timeNow > 4f)
            {
                changed = 1;
                transform.position = new Vector3(300.3214f, 18.73973f, 167.947f);
                transform.rotation = Quaternion.Euler(356, 260, 0);
                camera.nearClipPlane = 20f;
                camera.fieldOfView = 40f;
                animation.Stop();
            }
        }
        else if(changed == 1)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 8f * Time.deltaTime);
            if(Time.realtimeSinceStartup - timeNow > 20f)
            {
                changed = 2;
                transform.position = new Vector3(0, 28.73973f, 0f);
                transform.rotation = Quaternion.Euler(356, 90, 0);
                camera.nearClipPlane = 20f;
                camera.fieldOfView = 40f;
                animation.Stop();
            }
        }
        else if(changed == 2)
        {
            transform.position = new Vector3(transform.position.x + 12f*Time.deltaTime, transform.position.y, transform.position.z);
        }
        if(Input.GetMouseButton(0) || Time.realtimeSinceStartup - timeNow > 28f || CustomInputManager.GetButtonGUI(CustomInputManager.ButtonType.ButtonA, CustomInputManager.PlayerType.Player1))
        {
            if(Input.GetMouseButton(0))
            {
                // Input.mousePosition has its origin at the bottom left, so this rectangle is the
                // lower-right 20% by 20% of the screen. Holding the mouse there keeps the intro
                // open, even past 28 s.
                Rect r1 = new Rect(Screen.width * 0.8f, 0, Screen.width * 0.2f, Screen.height * 0.2f);
                if(r1.Contains(Input.mousePosition))
                {
                    return; 
                }
            }
            closeIntro();
            return;
        }
	}
    
    private void closeIntro()
    {
        is_active = false;
        transform.gameObject.SetActive(false);
        animation.Stop();
        if(sostre != null)
        {
            sostre.renderer.enabled = false;
        }
        mobileIntegration.showAd();
        GlobalData.introScene = false;
    }
}
