/*
 * Shows a smoothed frame rate in a GUIText, colour-coded by speed, and keeps it across scenes only
 * in the editor or in debug builds.
 */
using UnityEngine;

public class HUDFPS: MonoBehaviour
{
	// Private variables
	private float	accum			= 0.0f;
	private int		frames			= 0;
	private float	timeleft		= 0.0f;
	private float	global_accum	= 0.0f;
	private int		intervals		= 0;
	
	private static HUDFPS singletonInstance = null;
	
	// Public variables
	public float updateInterval = 0.5f;
	
	// Use this for initialization
	void Start()
	{
		// Only the first instance survives; later copies destroy themselves before doing anything
		// else.
		if(singletonInstance != null)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			singletonInstance = this;
		}
			
		Application.targetFrameRate = 60;
		
		if( ! guiText )
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		
		this.timeleft = this.updateInterval;
		
		if(Application.isEditor || Debug.isDebugBuild)
			DontDestroyOnLoad(gameObject);
		else
			Destroy(gameObject);
	}

	// Update is called once per frame
	void Update()
	{
		this.timeleft -= Time.deltaTime;
		// Adds the instantaneous rate scaled by timeScale; each updateInterval the sum is averaged
		// over the frames counted.
		this.accum += Time.timeScale / Time.deltaTime;
		this.frames++;
		
		if( this.timeleft <= 0f )
		{
			// Example: frames of 0.016 s at timeScale 1 each add 62.5, so the display shows 62.50
			// FPS.
			float fps = this.accum / this.frames;
			
			global_accum = fps;
			intervals++;
			
			string sFPS = string.Format( "{0:F2} FPS", fps );
			guiText.text = sFPS;
			
			// Below 10 shows red, 10 up to 30 shows yellow, and 30 or more shows green.
			if( fps < 10.0f )
				guiText.material.color = Color.red;
			else if( fps < 30.0f )
				guiText.material.color = Color.yellow;
			else
				guiText.material.color = Color.green;
				
			this.timeleft = this.updateInterval;
			
			this.accum = 0.0f;
			this.frames = 0;
		}
	}
}
