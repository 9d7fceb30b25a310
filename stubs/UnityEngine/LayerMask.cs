// Stand-in for the Unity engine: LayerMask's layer names. The layer table is fixed: Unity's built-in layers
// 0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI, and from 8 up the layers the scripts name, in the
// order the platformer's projectiles build their mask: 8 Ground, 9 Objects, 10 Enemy, 11 Player.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] layerNames =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ground", "Objects", "Enemy", "Player"
		};

		// -1 for a name that is not in the table, as Unity answers.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return System.Array.IndexOf(layerNames, layerName);
		}
	}
}
