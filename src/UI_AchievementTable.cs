/*
 * Fills a UITable with one achievementPrefab per achievement, setting only the title and
 * description, then lays the table out once in Start.
 */
using UnityEngine;

public class UI_AchievementTable : MonoBehaviour
{

	public GameObject achievementPrefab;

	// Use this for initialization
	void Start ()
	{
	
		for (int i=0; i<PRIROZA.GAPI_Center.achievements.achievementList.Count; ++i) {
		
			GameObject achievement = (GameObject)(GameObject.Instantiate (achievementPrefab));
		
			achievement.transform.parent = GetComponent<UITable> ().transform;
		
			// Setting transform.parent keeps the world scale, so the local scale is reset to match
			// the table.
			achievement.transform.localScale = Vector2.one;

			achievement.GetComponent<UI_AchievementObject> ().titleLabel.text = PRIROZA.GAPI_Center.achievements.achievementList [i].title;
			achievement.GetComponent<UI_AchievementObject> ().descriptionLabel.text = PRIROZA.GAPI_Center.achievements.achievementList [i].description;
		
		}
		// The table is laid out after all rows exist.
		GetComponent<UITable> ().Reposition ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
