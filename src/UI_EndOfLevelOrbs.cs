/*
 * Writes the scene's collected count from the collectible counter into this label.
 */
using UnityEngine;

public class UI_EndOfLevelOrbs : MonoBehaviour {

	void UpdateText () {
		Debug.Log("Update orb text");
		GetComponent<UILabel>().text = "" + FindObjectOfType<Dalek_CollectibleCounter>().collected;
	}
}
