using UnityEngine;

public class InputManager : MonoBehaviour {
    // True for the one frame in which F goes down; read in LateUpdate, after this Update.
    public static bool flashlight;

    void Update()
    {
        flashlight = Input.GetKeyDown(KeyCode.F);
    }
}
