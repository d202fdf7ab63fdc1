/*
 * Counts frames and, once per second of real time, writes the milliseconds per frame and the FPS
 * to a hidden GUIText that is created on first use.
 */
using UnityEngine;

// Very simple script to show the current frame rate.
[ExecuteInEditMode]
public class TPShowFPS : MonoBehaviour
{
	GUIText gui;

	float lastInterval;
	int frames = 0;
	float updateInterval = 1.0f;

	void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	void OnDisable()
	{
		if (gui)
		{
		    DestroyImmediate(gui.gameObject);
		}
	}
	
	void Update()
	{
		frames++;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval)
		{
			if (gui == null)
			{
		    	GameObject go = new GameObject("FPS Display", typeof(GUIText));
				go.hideFlags = HideFlags.HideAndDontSave;
				go.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		    	gui = go.GetComponent<GUIText>();
		    	gui.pixelOffset = new Vector2(Screen.width - 110, Screen.height - 5 );
			}
			// Example: 60 frames in 1.0 s gives 60.00FPS and 16.7ms. Max keeps the division away
			// from zero.
			float fps = frames / (timeNow - lastInterval);
			float ms = 1000.0f / Mathf.Max(fps, 0.00001f);
			gui.text = ms.ToString("f1") + "ms " + fps.ToString("f2") + "FPS";
			frames = 0;
			lastInterval = timeNow;
		}
	}
}
