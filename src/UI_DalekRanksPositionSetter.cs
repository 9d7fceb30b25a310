/*
 * At Start, scales the grid cell width by the screen's aspect relative to 4:3, so 16:9 gives 277 ×
 * 1.333 ≈ 369.
 */
using UnityEngine;

public class UI_DalekRanksPositionSetter : MonoBehaviour
{
	void Start ()
	{
		float defaultXForDalek = 277;

		float aspectRatio = ((float)Screen.width/Screen.height) / (1.3333334f);

		GetComponent<UIGrid>().cellWidth = defaultXForDalek * aspectRatio;
		GetComponent<UIGrid>().Reposition();
	}
}
