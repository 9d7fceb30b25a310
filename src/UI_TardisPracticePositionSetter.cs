using UnityEngine;

public class UI_TardisPracticePositionSetter : MonoBehaviour
{
    // Use this for initialization
	void Start ()
	{
        float defaultWidthIfTooBig = 682;
	    // Screen aspect relative to 4:3, so a 16:9 screen gives about 1.333.
	    float ratio = (float)Screen.width / Screen.height / (4f/3f);
	    // For example 682 × 1.333 gives cells about 909 wide on 16:9.
	    GetComponent<UIGrid>().cellWidth = defaultWidthIfTooBig * ratio;

        GetComponent<UIGrid>().Reposition();
    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
