/*
 * Maps each endpoint kind to its host for the external development environment. Base, static and
 * stats URLs use plain HTTP. The talkback URL points at the same host as StagingEnvironment, and
 * the base SSL and sign-in hosts match LiveEnvironment. The sign-in URL ends with an empty ptrt
 * query value for the caller to append to.
 */
using UnityEngine;

namespace GAPI
{
	internal class ExtdevEnvironment : BaseEnvironment, IEnvironment
	{
		public ExtdevEnvironment( string pathway ) : base(pathway)
		{
		}
		
		public string GetBaseUrl()
		{
			return "http://extdev.games.example/gapi/";
		}

		public string GetSecureBaseUrl()
		{
			return "https://extdev.games.example/gapi/";
		}

		public string GetSlUrl()
		{
			return "https://extdev.games.example/gapi/";
		}

		public string GetBaseSslUrl()
		{
			return "https://ssl.games.example/gapi/";
		}

		public string GetTalkbackUrl()
		{
			return "https://talkback.stage.games.example/gapi/";
		}

		public string GetStatsUrl()
		{
			return "http://sa.games.example/games/test/s";
		}

		public string GetStaticUrl()
		{
			return "http://extdev.games.example/gapi/";
		}

		public string GetSigninUrl()
		{
			return "https://ssl.games.example/id/" + SignInPathway + "?ptrt=";
		}
	}
}
