/*
 * Shows load progress for a named level as a percentage and a clip bar. loadLevelWithName sets the
 * target. Update then reports streaming progress until the level can load, starts one asynchronous
 * load, and reports its progress. When streaming is still needed, streaming fills 0–90% and
 * loading fills the last 10%.
 */
using UnityEngine;

public class UIPreloaderScreen : MonoBehaviour 
{
	public UILabel progressLabel;
	public UI_PreloaderClipView clipView;
	private AsyncOperation currentOperation;
	private string levelToLoad;
	
	public bool showStreamingProgress = false;
	void OnEnable()
	{
		
	}	
	
	public void loadLevelWithName(string levelName)
	{
		levelToLoad = levelName;
		if(Application.CanStreamedLevelBeLoaded(levelToLoad))
		{
			progressLabel.text = "0%";
			clipView.SetProgress(0);
			showStreamingProgress = false;
		} else
		{
			// The streaming share is used only if less than 90% has streamed at this moment.
			showStreamingProgress = Application.GetStreamProgressForLevel(levelToLoad) < 0.9f;
			progressLabel.text = "0%";
			clipView.SetProgress(0);
		}
	}
	
	public void SetProgress(float progress)
	{
		progressLabel.text = string.Empty + (int)(progress * 100.0f) + "%";
		clipView.SetProgress(progress);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(currentOperation != null)
		{
			if(showStreamingProgress)
			{
				// Load progress of 0.5 shows 90 + 5 = 95%.
				progressLabel.text = string.Empty + (int)(90 + currentOperation.progress * 10.0f) + "%";
				clipView.SetProgress(0.9f + 0.1f * currentOperation.progress);
			} else
			{
				progressLabel.text = string.Empty + (int)(currentOperation.progress * 100.0f) + "%";
				clipView.SetProgress(currentOperation.progress);
			}
		} else
		if(levelToLoad != null)
		{
			if(Application.CanStreamedLevelBeLoaded(levelToLoad))
			{
				if(showStreamingProgress)
				{
					progressLabel.text = "90%";
				} else
				{
					progressLabel.text = "0%";
				}
				// Runs once. From the next frame, the stored operation sends control to the branch
				// above.
				currentOperation = Application.LoadLevelAsync(levelToLoad);
				
			} else
			{
				if(showStreamingProgress)
				{
					progressLabel.text = string.Empty + (int)(Application.GetStreamProgressForLevel(levelToLoad) * 90.0f) + "%";
					clipView.SetProgress(Application.GetStreamProgressForLevel(levelToLoad) * 0.9f);
				}
			}
		}
		
	}
}
