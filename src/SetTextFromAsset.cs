/*
 * Sets the attached UILabel's text to prefix followed by the asset's text when Awake runs.
 */
using UnityEngine;

public class SetTextFromAsset : MonoBehaviour {

    public TextAsset asset;
    public string prefix;

    public void Awake(){
        GetComponent<UILabel>().text = prefix + asset.text;
    }
}
