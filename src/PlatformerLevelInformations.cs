using UnityEngine;

/// <summary>
/// The platformer levels, in order, as the level select and the level title read them from
/// Resources/LevelInformations/PlatformerLevelInformations. Levels above maxLevel stay locked.
/// </summary>
public class PlatformerLevelInformations : ScriptableObject {

	public UILevelInformation[] levels;
	public int maxLevel;
}
