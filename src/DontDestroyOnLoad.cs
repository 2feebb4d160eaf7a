using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Keeps this object across scene loads; loading a scene that contains it again creates a
        // duplicate.
        DontDestroyOnLoad(gameObject);
	}
}
