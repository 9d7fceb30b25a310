/*
 * Fills in the title, description and medal of the broadcast level entry, then sizes the title
 * label to fit its text.
 */
using UnityEngine;

public class UITardisLevelDescriptionContainer : MonoBehaviour {
	
	private UITardisLevelInformation levelInformation;
	
	public UILabel levelTitleLabel;
	public UILabel levelDescriptionLabel;
	public UISprite medalSprite;
	
	// Use this for initialization
	void Start () {
		Messenger<UITardisLevelInformation>.AddListener(UIMessages.UI_SHOW_TARDIS_LEVEL_INFORMATION, SetInformations);
	}
	
	void OnDestroy()
	{
		Messenger<UITardisLevelInformation>.RemoveListener(UIMessages.UI_SHOW_TARDIS_LEVEL_INFORMATION, SetInformations);
	}
	
	public void SetInformations(UITardisLevelInformation p_levelInformation)
	{
		// The title reads the prefix, a space, then the name.
		levelTitleLabel.text = p_levelInformation.levelPrefix + " " + p_levelInformation.levelName;
		levelDescriptionLabel.text = p_levelInformation.levelDescription;
		
		int medal = PRIROZA.GC_Data.GetBestMedalForLevel(p_levelInformation.levelSceneName);
		// A best medal of 3, 2 or 1 selects green, amber or red. A value of 0 or less hides the
		// sprite.
		if(medal > 0)
		{
			medalSprite.alpha = 1;
			if(medal == 3)
			{
				medalSprite.spriteName = "medal-green";
			} else
			if(medal == 2)
			{
				medalSprite.spriteName = "medal-amber";
			} else
			if(medal == 1)
			{
				medalSprite.spriteName = "medal-red";
			}
		} else
		{
			medalSprite.alpha = 0;
		}
		
		GUIStyle style = new GUIStyle();
		style.font = levelTitleLabel.trueTypeFont;
		style.fontSize = levelTitleLabel.fontSize;
		// Measures the title with an IMGUI style using the label's font and size, which gives its
		// width in pixels.
		Vector2 textSize = style.CalcSize(new GUIContent(levelTitleLabel.text));
		levelTitleLabel.width = (int)textSize.x;
	}
}
