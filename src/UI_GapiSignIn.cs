/*
 * On release, broadcasts the sign-in request and logs "register" if the object's name contains
 * "register", otherwise "sign_in".
 */
using System;
using System.Linq;

using UnityEngine;

public class UI_GapiSignIn : MonoBehaviour
{
	void OnPress (bool isPressed)
	{
		if (isPressed)
			return;

		Messenger.Broadcast (UIMessages.UI_SIGN_IN);

		StatLogger.LogEvent("game_click", (name.ToLower().Contains("register")? "register" : "sign_in"), "game_referring_page", "main");
	
	}
}
