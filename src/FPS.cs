/*
 * Counts frames against unscaled real time over windows of about updateInterval seconds and draws
 * the latest frames-per-second value as large red text.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
 
	private double lastInterval;
	private int frames;
	private float fps;
	public float updateInterval = 0.5f;
	void Start ()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
 
	void OnGUI ()
	{
		var fontSize = new GUIStyle();
		fontSize.fontSize = 50;
		fontSize.normal.textColor = new Color(1.0f,0.0f,0.0f);
		GUILayout.Label (" " + fps.ToString("f2"),fontSize);
	}
 
	void Update ()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if(timeNow > lastInterval + updateInterval)
		{
			// Averages over the whole window, for example 31 frames in 0.52 s gives about 59.6.
			fps = (float)(frames/(timeNow-lastInterval));
			frames = 0;
			lastInterval = timeNow;
		}
	}
}
