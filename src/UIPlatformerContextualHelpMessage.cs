using System;
using UnityEngine;

/// <summary>
/// Defines the message used on <see cref="UIPlatformerContextualHelpController"/>.
/// </summary>
[Serializable]
public class UIPlatformerContextualHelpMessage {

	public string textMessage;
	public string imageId;

	/// <summary>
	/// Seconds on screen; zero or less means it waits for an explicit hide.
	/// </summary>
	public float duration;
}
