using UnityEngine;

/// <summary>
/// The bar of the level select that shows the selected level: its name, description and best stars, and the
/// play button only when the level is open. The play button starts the level the bar holds.
/// </summary>
public class UILevelDescriptionBar : MonoBehaviour {

	public UILabel levelTitleLabel;
	public UILabel levelDescriptionLabel;
	public UIStarContainer starContainer;
	public GameObject playButton;

	private UILevelInformation levelInformation;

	public void SetLevelInformation(UILevelInformation p_levelInformation)
	{
		levelInformation = p_levelInformation;

		levelTitleLabel.text = levelInformation.levelName;
		levelDescriptionLabel.text = levelInformation.levelDescription;
		starContainer.SetValue(PRIROZA.GC_Data.GetBestScoreForLevel(levelInformation.levelSceneName), false);

		// Open by the same rule as the level buttons: saved progress, and never above the list's maxLevel.
		PlatformerLevelInformations informations = (PlatformerLevelInformations)Resources.Load("LevelInformations/PlatformerLevelInformations");
		playButton.SetActive(levelInformation.IsUnlocked() && levelInformation.levelIndex <= informations.maxLevel);
	}

	public UILevelInformation GetLevelInformation()
	{
		return levelInformation;
	}
}
