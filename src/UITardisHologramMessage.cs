using System;

/// <summary>
/// Defines the message used on <see cref="UITardisHologramController"/>.
/// </summary>
[Serializable]
public class UITardisHologramMessage {

	public enum e_hologramHead {
		doctor,
		redDalek,
		yellowDalek,
		blackDalek,
		sontaran,
		cyberman,
		starbane
	}

	public string			textMessage;
	public e_hologramHead	face;
	public float			duration;

	/// <summary>
	/// Null ends the chain; PlayTrigger fills this in from messageList.
	/// </summary>
	public UITardisHologramMessage nextMessage;
}
