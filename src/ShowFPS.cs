/*
 * Shows the average frame time and frame rate, recomputed every two seconds of real time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{

    public Text gui;

    private float lastInterval;
    private float frames = 0;

    private float updateInterval = 2;

    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    void Update()

    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // Example: 120 frames in 2 seconds give 60 FPS and 16.7 ms. Mathf.Max keeps the
            // millisecond division from dividing by zero.
            float fps = frames / (timeNow - lastInterval);

            gui.text = string.Format("{0}ms {1}FPS", float.Parse((1000.0f / Mathf.Max(fps, 0.00001f)).ToString()).ToString("f1"), float.Parse(fps.ToString()).ToString("f2"));
            frames = 0;
            lastInterval = timeNow;
        }
    }

}
