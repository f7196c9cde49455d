/*
 * Clears any leftover particles each time the object is enabled, so a reused effect starts empty.
 */
using UnityEngine;

public class FXEffectsReseter : MonoBehaviour {

    void OnEnable()
    {
        particleSystem.Clear();
    }
}
