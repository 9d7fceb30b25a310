/*
 * Serializes the tree under the "RootScope" object to XML and stores it in PlayerPrefs.
 */
using UnityEngine;

public class SaveFunction : MonoBehaviour {

	public SyntaxContainer rsc;

	void Start () {
		rsc = GameObject.Find("RootScope").GetComponent<RootSyntaxContainer>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SaveCommandsToPlayerPref(string prefName){
		string s = rsc.syntaxElement.toXmlString();
		Debug.Log ("Saved string " + s);
		// Start must have run first so rsc is set; any earlier value under prefName is replaced.
		PlayerPrefs.SetString(prefName, s);
	}
}
