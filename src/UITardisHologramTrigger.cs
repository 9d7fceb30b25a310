using UnityEngine;

public class UITardisHologramTrigger : MonoBehaviour {

	public UITardisHologramMessage[] messageList;
	protected bool triggered = false;

	[HideInInspector]
	public static bool WaitingForPlayerVO = false;
	public bool PlayOnStart = false;
	
	public bool QueueOnCurrentChat = false;
	/// <summary>
	/// A very large value marks "not yet armed"; the first player contact sets the real time.
	/// </summary>
	protected float trigger_time = 2e10f;
	public float hangAroundTime = 0.0f;
	public AudioClip triggerSound;
	
	protected bool played = false;
	
	public bool DisableDalek = false;

	public bool PrePuzzle = true;
	/// <summary>
	/// The value is shared by every trigger and set back to false whenever any trigger is
	/// destroyed.
	/// </summary>
	public static bool PostPuzzleJunction = false;
	
	void Start()
	{
		/* Play if designated as a start trigger and the combination of PrePuzzle && !PostPuzzle is true
		 
		Table of combinations below
		---------------------------
		-Trigger type-||-Junction-|-Result-
		-------------------------------------
		  Pre  Post	  Pre   Post {PJ is false}
		-------------------------------------
		  True False -> True          = True
		  False True -> True          = False
		-------------------------------------
		-          - -> True			  = True
		-------------------------------------
		  True False -> False         = False
		  False True -> False         = True

		Simply put, if trigger type is Pre, PJ goes after
		if trigger type is post,, PJ goes first.
		*/
		if (PlayOnStart && PrePuzzle != PostPuzzleJunction)
			Invoke("PlayTrigger", 1.2f);
	}
	
	void OnDestroy()
	{
		PostPuzzleJunction = false;
	}
	
	// At the moment just trigger on and collision with the player. We might want to improve this later.
	void OnTriggerEnter2D(Collider2D other) {

		if( triggered ) {
			return;
		}

		// Check if other is the player
		if( other.gameObject.CompareTag("PlayerBody")) {
			// The first contact starts the hangAroundTime countdown; OnTriggerStay2D fires once it
			// has passed.
			if (trigger_time > 1e10f)
				trigger_time = Time.fixedTime + hangAroundTime;
			if (Time.fixedTime >= trigger_time && PrePuzzle != PostPuzzleJunction)
				PlayTrigger();
		}

	}
	
	void Update()
	{
		// A queued trigger waits here until the player voice channel is quiet.
		if (QueueOnCurrentChat && triggered && !played && !AudioManager.IsChannelPlaying(AudioManager.Channel.PlayerVO)) {
			played = true;
			WaitingForPlayerVO = true;
			Invoke("PlayAudio", 0.8f);
			if (messageList.Length > 0 ) {
				// The first message gets 1.2 s more to cover the delay before its audio starts.
				// This runs each time, so the duration grows on every repeat.
				messageList[0].duration += 1.2f;
				Messenger<UITardisHologramMessage>.Broadcast(UIMessages.UI_SHOW_TARDIS_HOLOGRAM, messageList[0], MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
	}
	
	void OnTriggerStay2D(Collider2D other)
	{
		if( !triggered && Time.fixedTime >= trigger_time) {
			// Check if other is the player
			if( other.gameObject.CompareTag("PlayerBody")) {
				if (PrePuzzle != PostPuzzleJunction)
					PlayTrigger();
			}
		}
	}

	protected void PlayTrigger() {
		triggered = true;
		
		// Link messages
		UITardisHologramMessage lastMessage = null;
		// Linking runs backward so each message points to the next one in the array.
		for(int i = messageList.Length-1; i >= 0; i--) {
			if(lastMessage != null) {
				messageList[i].nextMessage = lastMessage;
			}
			lastMessage = messageList[i];
		}
		
		// Disable the Dalek for the dialogue duration
		if(DisableDalek) {
			float totalDialogueDuration = 0;
			for(int i = 0; i < messageList.Length;i++) {
				totalDialogueDuration += messageList[i].duration;
			}
			DalekControl dc = FindObjectOfType<DalekControl>();
			// The extra 1.2 s matches the delay added to the first message.
			dc.DisableDalek(totalDialogueDuration + 1.2f);
		}

		// If voice audio is still playing, nothing is shown now; Update plays it later when
		// QueueOnCurrentChat is set.
		if (!AudioManager.IsChannelPlaying(AudioManager.Channel.PlayerVO)) {
			played = true;
			WaitingForPlayerVO = true;
			Invoke("PlayAudio", 1.2f);
			if (messageList.Length > 0 ) {
				messageList[0].duration += 1.2f;
				Messenger<UITardisHologramMessage>.Broadcast(UIMessages.UI_SHOW_TARDIS_HOLOGRAM, messageList[0], MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
	}


	private void PlayAudio() {
		AudioManager.PlayBlockedOneShot(triggerSound, AudioManager.Channel.PlayerVO);
		WaitingForPlayerVO = false;
	}
}
