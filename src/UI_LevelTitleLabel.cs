/*
 * Loads level information from Resources and shows the name of the entry matching the loaded
 * scene. If several entries match, the last one wins; if none match, the text is left unchanged.
 */
using System;

using UnityEngine;

public class UI_LevelTitleLabel : MonoBehaviour
{
	void Start ()
	{
		PlatformerLevelInformations infos = (PlatformerLevelInformations)Resources.Load ("LevelInformations/PlatformerLevelInformations");

		foreach (UILevelInformation info in infos.levels) {
			if (info.levelSceneName == Application.loadedLevelName) {
				GetComponent<UILabel> ().text = info.levelName;
			}
		}
	}

	void Update ()
	{
	
	}
}
