/*
 * On release, sets Time.timeScale to m_timeScale; a value below float.Epsilon also logs a pause
 * event with the level name.
 */
using UnityEngine;

public class UI_TimeScaleSetter : MonoBehaviour
{
	public float m_timeScale;

	void OnPress(bool isPress)
    {
        if (isPress)
        {
            return;
        }

	    Time.timeScale = m_timeScale;

        if (m_timeScale < float.Epsilon)
        {
            StatLogger.LogEvent("game_level", "paused", "game_level_name", Application.loadedLevelName);
        }
	}
}
