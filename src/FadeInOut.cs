using UnityEngine;

/// <summary>
/// Fades the whole screen to a colour; the object is created by the first fade.
/// </summary>
public class FadeInOut : MonoBehaviour {
    private static FadeInOut instance;
    private Color color;
    private float time;
    private float alpha;

    public static void FadeOut(Color color, float time)
    {
        if (!instance)
        {
            instance = new GameObject("FadeInOut").AddComponent<FadeInOut>();
        }
        instance.color = color;
        instance.time = time;
        instance.alpha = 0;
    }

    void Update()
    {
        alpha = Mathf.Clamp01(alpha + Time.deltaTime / time);
    }

    void OnGUI()
    {
        color.a = alpha;
        GUI.color = color;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
    }
}
