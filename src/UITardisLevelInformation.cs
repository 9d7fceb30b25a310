/*
 * A serializable entry for one challenge level: its labels, the scene to load, a thumbnail sprite
 * and a click sound.
 */
using UnityEngine;



[System.Serializable]
public class UITardisLevelInformation 
{
	public string levelThumbnailTitle;
	public string levelName;
	public string levelDescription;
	public string levelSceneName;
	public string spriteName;
	public string levelPrefix;
	public AudioClip buttonClick;
}
