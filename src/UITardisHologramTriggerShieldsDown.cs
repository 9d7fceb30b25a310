using UnityEngine;

public class UITardisHologramTriggerShieldsDown : UITardisHologramTrigger {

	// At the moment just trigger on and collision with the player. We might want to improve this later.
	void OnTriggerStay2D(Collider2D other) {
		
		if( !triggered && Time.fixedTime >= trigger_time ) {
			
			// Check if other is the player
			if( other.gameObject.CompareTag("PlayerBody")) {
							
				// Check if the player has no shield
				DalekShield dalekShield = other.gameObject.GetComponentInChildren<DalekShield>();
				// Fires only while the player has a shield component that is not protecting; a
				// player with no shield at all does not trigger it.
				if( dalekShield != null && !dalekShield.IsProtecting() ) {
					// The same junction rule as in the base class applies.
					if (PrePuzzle != PostPuzzleJunction)
					PlayTrigger();
				}
			}
		}
	}
}
