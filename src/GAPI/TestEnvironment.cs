/*
 * Maps each endpoint kind to its host for the test environment, which EvreNex uses unless another
 * type is chosen in the inspector. Base, stats and static URLs use plain HTTP. SandboxEnvironment
 * returns the same talkback, stats, static and sign-in URLs, and ExtdevEnvironment returns the
 * same stats URL.
 */
using UnityEngine;

namespace GAPI
{
	internal class TestEnvironment : BaseEnvironment, IEnvironment
	{
		public TestEnvironment( string pathway ) : base (pathway)
		{
		}

		public string GetBaseUrl()
		{
			return "http://www.test.games.example/gapi/";
		}

		public string GetSecureBaseUrl()
		{
			return "https://www.test.games.example/gapi/";
		}

		public string GetSlUrl()
		{
			return "https://api.test.games.example/gapi/";
		}

		public string GetBaseSslUrl()
		{
			return "https://ssl.test.games.example/gapi/";
		}

		public string GetTalkbackUrl()
		{
			return "https://talkback.test.games.example/gapi/";
		}

		public string GetStatsUrl()
		{
			return "http://sa.games.example/games/test/s";
		}

		public string GetStaticUrl()
		{
			return "http://static.test.games.example/gapi/";
		}

		public string GetSigninUrl()
		{
			return "https://www.test.games.example/id/" + SignInPathway + "?ptrt=";
		}
	}
}
