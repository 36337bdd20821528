/*
 * Shows frames per second on this object's Text, averaged over updateInterval of real time, and
 * toggles the text with toggleKey unless that key is None.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS2 : MonoBehaviour {
	public KeyCode toggleKey;
    public float updateInterval = 0.5f;
    private float fps = 60.0f;
    private float lastInterval;
    private int frames = 0;
    Text text;

    void Start ()
	{
		text = GetComponent<Text>();
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

    void Update()
    {
    	frames++;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow >= lastInterval + updateInterval)
        {
            // The rate is the frame count divided by elapsed time: 30 frames over 0.5 seconds
            // gives 60.
            fps = frames / (timeNow - lastInterval);
            frames = 0;
            lastInterval = timeNow;

            text.text = "FPS " + fps.ToString("f1");
        }

        if(toggleKey != KeyCode.None)
        	if(Input.GetKeyDown(toggleKey))
        		text.enabled = !text.enabled;
    }
}
