using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GAPI
{
	//The sign-in state comes from the identity service's status page (<sign-in host>/id/status).
	//It is read once the environment is set, then every few seconds for a while after a redirect to
	//the sign-in page, and whenever the app comes back to the foreground.
	public class UserDetails : MonoBehaviour
	{
		private const float POLL_INTERVAL = 2.0f;
		private const float POLL_DURATION = 60.0f;
		
		private bool initialised = false;
		private bool stateKnown = false;
		private bool checking = false;
		private bool checkRequested = false;
		private float pollUntil = 0;
		private float nextPoll = 0;
		
		private bool signedIn = false;
		private bool auth = false;
		private string userId = string.Empty;
		private string displayName = string.Empty;
		
		private List<GAPICompleteHandler> signInListeners = new List<GAPICompleteHandler>();
		
		public UserDetails()
		{
		}
		
		//The environment is set after Init, so the first check waits for Update
		public void Init()
		{
			initialised = true;
		}
		
		public bool IsUserSignedIn()
		{
			return signedIn;
		}
		
		public bool IsUserAuth()
		{
			return auth;
		}
		
		public string GetUserId()
		{
			return userId;
		}
		
		public string GetDisplayName()
		{
			return displayName;
		}
		
		public void RedirectToIdentitySignin()
		{
			Application.OpenURL(EvreNex.environment.GetSigninUrl() + Uri.EscapeDataString(EvreNex.environment.GetBaseUrl()));
			pollUntil = Time.realtimeSinceStartup + POLL_DURATION;
		}
		
		//Called once the sign-in check has finished, whether signed in or not, and again on every change
		public void InitSignInListener(GAPICompleteHandler callback)
		{
			signInListeners.Add(callback);
			if(stateKnown)
			{
				callback();
			}
		}
		
		void Update()
		{
			if(!initialised || checking || EvreNex.environment == null)
			{
				return;
			}
			
			float now = Time.realtimeSinceStartup;
			if(!stateKnown || checkRequested || (now < pollUntil && now >= nextPoll))
			{
				StartCoroutine(CheckStatus());
			}
		}
		
		//Back from the sign-in page
		void OnApplicationPause(bool paused)
		{
			if(!paused)
			{
				checkRequested = true;
			}
		}
		
		void OnApplicationFocus(bool focused)
		{
			if(focused)
			{
				checkRequested = true;
			}
		}
		
		private IEnumerator CheckStatus()
		{
			checking = true;
			checkRequested = false;
			
			Uri signinUrl = new Uri(EvreNex.environment.GetSigninUrl());
			WWW www = new WWW(signinUrl.GetLeftPart(UriPartial.Authority) + "/id/status");
			while(!www.isDone)
			{
				yield return null;
			}
			nextPoll = Time.realtimeSinceStartup + POLL_INTERVAL;
			
			Dictionary<string, object> status = null;
			if(string.IsNullOrEmpty(www.error))
			{
				status = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
			}
			checking = false;
			
			bool wasKnown = stateKnown;
			bool wasSignedIn = signedIn;
			string oldUserId = userId;
			
			if(status != null)
			{
				signedIn = status.ContainsKey("signedIn") && true.Equals(status["signedIn"]);
				auth = signedIn && status.ContainsKey("auth") && true.Equals(status["auth"]);
				userId = signedIn && status.ContainsKey("userId") ? status["userId"].ToString() : string.Empty;
				displayName = signedIn && status.ContainsKey("displayName") ? status["displayName"].ToString() : string.Empty;
			}
			else
			{
				//An unreachable service leaves a known state as it was
				Debug.Log("[EvreNex] Sign-in status unavailable: " + www.error);
			}
			stateKnown = true;
			
			if(!wasKnown || signedIn != wasSignedIn || userId != oldUserId)
			{
				if(wasKnown)
				{
					pollUntil = 0;
				}
				foreach(GAPICompleteHandler listener in signInListeners.ToArray())
				{
					listener();
				}
			}
		}
	}
}
