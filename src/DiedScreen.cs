/*
 * Death screen actions: each fades to black, then after one second loads scene 1 or quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DiedScreen : MonoBehaviour {
	
	void Start () 
	{
		// Detached and placed at the world origin, so it no longer follows its former parent.
		transform.parent = null;
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}
    void Loading()
    {
        SceneManager.LoadScene(1, LoadSceneMode.Single);
    }

    void Exiting()
    {
        Application.Quit();
    }

    public void Menu()
    { 
        // The guard ignores repeated clicks while a load is already scheduled.
        if (!IsInvoking("Loading"))
        {
            FadeInOut.FadeOut(Color.black, 0.5f);
            Invoke("Loading", 1);
        }
    }

    public void Exit()
    {
        if (!IsInvoking("Exiting"))
        {
            FadeInOut.FadeOut(Color.black, 0.5f);
            Invoke("Exiting", 1);
        }
    }
}
