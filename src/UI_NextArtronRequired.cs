/*
 * At Start, shows the Artron needed for the first orb achievement, in order 1 to 5, whose
 * requirement the collected total has not reached. Each branch compares against one requirement
 * and writes that same value. If the requirements were 10, 50 and 100 and the total was 50, the
 * test 50 < 50 fails and the label shows 100. Once all five are reached, the label keeps its
 * existing text.
 */
using System;

using UnityEngine;

public class UI_NextArtronRequired : MonoBehaviour
{
	void Start ()
	{
		float total = PRIROZA.GC_Data.TotalArtronCollected ();

		if (total < PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_1)) {
			GetComponent<UILabel> ().text = System.String.Empty + PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_1);
		} else if (total < PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_2)) {
			GetComponent<UILabel> ().text = System.String.Empty + PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_2);
		} else if (total < PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_3)) {
			GetComponent<UILabel> ().text = System.String.Empty + PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_3);
		} else if (total < PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_4)) {
			GetComponent<UILabel> ().text = System.String.Empty + PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_4);
		} else if (total < PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_5)) {
			GetComponent<UILabel> ().text = System.String.Empty + PRIROZA.GAPI_Center.achievements.ArtronRequiredForAchievement (PRIROZA.GC_Achievements.e_Achievement.Collect_orb_5);
		}
	}
	
	void Update ()
	{
	}
}
