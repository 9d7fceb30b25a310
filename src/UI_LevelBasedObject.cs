/*
 * Each frame, shows the sprite only while level progress is strictly above requiredLevel, so equal
 * progress hides it.
 */
using UnityEngine;

using PRIROZA;

public class UI_LevelBasedObject : MonoBehaviour
{
	public int requiredLevel;

	void Start ()
	{
	}
	
	void Update ()
	{
		if (GC_Data.GetCurrentLevelProgress() > requiredLevel) {
			GetComponent<UISprite> ().alpha = 1;
		} else {
			GetComponent<UISprite> ().alpha = 0;
		}
	}
}
