/*
 * Toggles the flashlight object on each frame the flashlight input is reported.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour {
    public GameObject flashlight;

    void LateUpdate()
    {
        if (InputManager.flashlight)
        {
            flashlight.SetActive(!flashlight.activeSelf);
        }
    }
}
