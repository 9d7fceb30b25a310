/*
 * On release, adds this button's sequenceNumber to every listed cheat sequence manager.
 */
using UnityEngine;

public class UIMainMenuCheatButtonSequence : MonoBehaviour {
	public int sequenceNumber;
	public UIMainMenuCheatSequenceManager[] sequenceManagers;
	
	void OnPress(bool isPress) {
		// Ignores the press-down event so each tap adds the number once.
		if(isPress)
			return;

		foreach( UIMainMenuCheatSequenceManager sq in this.sequenceManagers){
			sq.AddNumberToSequence(sequenceNumber);
		}
	}
}
