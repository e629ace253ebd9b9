/*
 * Displays a frame rate, averaged over each updateInterval of unscaled real time, along with the
 * static num counter, in large black text.
 */
using UnityEngine;

public class YoFps : MonoBehaviour {

    public float updateInterval = 0.5f;

    private double lastInterval;
    private int frames = 0;
    private float fps;

    // Use this for initialization
    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }
    void OnGUI()
    {
        GUIStyle fpsStyle = new GUIStyle();
        fpsStyle.fontSize = 30;
        fpsStyle.normal.textColor = new Color(0f, 0f, 0);
        GUILayout.Label(" " + fps.ToString("f2"), fpsStyle);
        GUILayout.Label(" " + num.ToString("f2"), fpsStyle);
    }

    public static int num;

    // Update is called once per frame
    void Update()
    {
        ++frames;

        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // For example, 30 frames over 0.5 seconds gives 60; the double elapsed time keeps the
            // division fractional.
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
