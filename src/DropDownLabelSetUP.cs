/*
 * Shows the prompt "CHOOSE" on this label until other text is set, pulsing its color meanwhile;
 * once the text differs, previousValue becomes "Changed", so OnEnable stops restoring the prompt.
 */
using UnityEngine;

public class DropDownLabelSetUP : MonoBehaviour {

    public Color startColor;
    public Color endColor;
    public string previousValue = string.Empty;

	// Use this for initialization
	void Start () {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
	}
    void OnEnable()
    {
        if (previousValue == string.Empty && transform.parent.GetComponentInParent<RootSyntaxContainer>() == null)
        {
            GetComponent<UILabel>().text = "CHOOSE";
        }
    }
	// Update is called once per frame
	void Update () {
        if (startColor != Color.black && GetComponent<UILabel>().text == "CHOOSE")
        {
            // A black startColor turns pulsing off. PingPong climbs from 0 to 2 and back over four
            // seconds, and halving it gives the lerp factor; at time 3 the factor is 0.5.
            float pingPongValue = Mathf.PingPong(Time.time, 2) / 2;
            GetComponent<UILabel>().color = Color.Lerp(startColor, endColor, pingPongValue);
        }
        else
        {
            GetComponent<UILabel>().color = startColor;
        }

        if (gameObject.GetComponent<UILabel>().text != "CHOOSE")
        {
            previousValue = "Changed";
        }
	}
}
