/*
 * A Unity component with an empty Update and a private screenshotCount field.
 */
using UnityEngine;

public class TakeScreenshot : MonoBehaviour {
    private int screenshotCount;
 
    void Update () {
    }
}
