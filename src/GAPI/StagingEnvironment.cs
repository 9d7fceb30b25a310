/*
 * Maps each endpoint kind to its host for the staging environment. Base, stats and static URLs use
 * plain HTTP and the rest use HTTPS. The talkback host is the same one ExtdevEnvironment uses, and
 * the sign-in URL ends with an empty ptrt value to be filled by the caller.
 */
using UnityEngine;

namespace GAPI
{
	internal class StagingEnvironment : BaseEnvironment, IEnvironment
	{
		public StagingEnvironment( string pathway ) : base(pathway)
		{
		}

		public string GetBaseUrl()
		{
			return "http://www.stage.games.example/gapi/";
		}

		public string GetSecureBaseUrl()
		{
			return "https://www.stage.games.example/gapi/";
		}

		public string GetSlUrl()
		{
			return "https://api.stage.games.example/gapi/";
		}

		public string GetBaseSslUrl()
		{
			return "https://ssl.stage.games.example/gapi/";
		}

		public string GetTalkbackUrl()
		{
			return "https://talkback.stage.games.example/gapi/";
		}

		public string GetStatsUrl()
		{
			return "http://sa.games.example/games/stage/s";
		}

		public string GetStaticUrl()
		{
			return "http://static.stage.games.example/gapi/";
		}

		public string GetSigninUrl()
		{
			return "https://ssl.stage.games.example/id/" + SignInPathway + "?ptrt=";
		}
	}
}
