/*
 * Scales the grid cell width from 512 by the screen aspect relative to 4:3, then repositions the
 * grid. For example, 1920×1080 gives a ratio of 1.33 and a width of about 683.
 */
using UnityEngine;

public class UI_UpgradesTableSetter : MonoBehaviour
{
    // Use this for initialization
	void Start ()
    {
        Debug.Log(Screen.height + "/" + Screen.width);
        float defaultWidthIfTooBig = 512;
	    float ratio = (float)Screen.width / Screen.height / (4f/3f);
        Debug.Log("Ratio : " + ratio);
	    GetComponent<UIGrid>().cellWidth = defaultWidthIfTooBig * ratio;

        GetComponent<UIGrid>().Reposition();
    }
}
