/*
 * Test buttons broadcast sample hologram and contextual help messages through Messenger, so the UI
 * controllers listening for them can be checked without reaching their triggers in play.
 */
using UnityEngine;

public class Debug_MessageTester : MonoBehaviour {

	void OnGUI () {

		GUILayout.BeginHorizontal();


		if( GUILayout.Button("Show short message") ) {

			UITardisHologramMessage message = new UITardisHologramMessage();
			message.duration = 5;
			message.textMessage = "This is a short message";

			Messenger<UITardisHologramMessage>.Broadcast(UIMessages.UI_SHOW_TARDIS_HOLOGRAM, message);
		}

		if( GUILayout.Button("Show long message") ) {

			UITardisHologramMessage message = new UITardisHologramMessage();
			message.duration = 10;
			message.textMessage = "This is a much much longer message. You have more time to read it before it disapears.";
			
			Messenger<UITardisHologramMessage>.Broadcast(UIMessages.UI_SHOW_TARDIS_HOLOGRAM, message);
		}


		// The two messages are chained through nextMessage. The hologram controller shows message2
		// for 5 seconds, then follows the chain to message3 for another 5, and hides after about
		// 10 seconds in all.
		if( GUILayout.Button("Show double message") ) {

			UITardisHologramMessage message2 = new UITardisHologramMessage();
			message2.duration = 5;
			message2.textMessage = "This is the first of 2 messages.";

			UITardisHologramMessage message3 = new UITardisHologramMessage();
			message3.duration = 5;
			message3.textMessage = "This is the second part of the message.";

			message2.nextMessage = message3;

			Messenger<UITardisHologramMessage>.Broadcast(UIMessages.UI_SHOW_TARDIS_HOLOGRAM, message2);
		}

		if(GUILayout.Button("Show contextual help")) {

			UIPlatformerContextualHelpMessage message = new UIPlatformerContextualHelpMessage();
			// The help controller hides the panel after this duration. A duration of 0 would leave
			// it up until a hide message arrives.
			message.duration = 10;
			message.textMessage = "This is a help. It will appear when the player triggers it.";
			
			Messenger<UIPlatformerContextualHelpMessage>.Broadcast(UIMessages.UI_SHOW_PLATFORMER_CONTEXTUAL_HELP, message);
		}

		GUILayout.EndHorizontal();
	
	}
}
