/*
 * Maps each endpoint kind to its host for the live environment. Base, stats and static URLs use
 * plain HTTP and the others use HTTPS. The base SSL host is the same one ExtdevEnvironment uses.
 * GetSigninUrl joins in the pathway from BaseEnvironment and leaves the ptrt value for the caller
 * to fill.
 */
using UnityEngine;

namespace GAPI
{
	internal class LiveEnvironment : BaseEnvironment, IEnvironment
	{
		public LiveEnvironment( string pathway ) : base(pathway)
		{
		}
		
		public string GetBaseUrl()
		{
			return "http://www.games.example/gapi/";
		}

		public string GetSecureBaseUrl()
		{
			return "https://www.games.example/gapi/";
		}

		public string GetSlUrl()
		{
			return "https://api.games.example/gapi/";
		}

		public string GetBaseSslUrl()
		{
			return "https://ssl.games.example/gapi/";
		}

		public string GetTalkbackUrl()
		{
			return "https://talkback.live.games.example/gapi/";
		}

		public string GetStatsUrl()
		{
			return "http://sa.games.example/games/games/s";
		}

		public string GetStaticUrl()
		{
			return "http://static.games.example/gapi/";
		}

		public string GetSigninUrl()
		{
			return "https://ssl.games.example/id/" + SignInPathway + "?ptrt=";
		}
	}
}
