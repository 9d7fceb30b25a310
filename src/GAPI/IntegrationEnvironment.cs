/*
 * Maps each endpoint kind to its host for the integration environment. The base and secure base
 * URLs are identical and both use HTTPS; only the stats and static URLs use plain HTTP. As in the
 * other environments, the sign-in URL splices in the lowercased pathway and ends with an empty
 * ptrt query value.
 */
using UnityEngine;

namespace GAPI
{
	internal class IntegrationEnvironment : BaseEnvironment, IEnvironment
	{
		public IntegrationEnvironment( string pathway ) : base(pathway)
		{
		}

		public string GetBaseUrl()
		{
			return "https://www.int.games.example/gapi/";
		}

		public string GetSecureBaseUrl()
		{
			return "https://www.int.games.example/gapi/";
		}

		public string GetSlUrl()
		{
			return "https://api.int.games.example/gapi/";
		}

		public string GetBaseSslUrl()
		{
			return "https://ssl.int.games.example/gapi/";
		}

		public string GetTalkbackUrl()
		{
			return "https://talkback.int.games.example/gapi/";
		}

		public string GetStatsUrl()
		{
			return "http://sa.games.example/games/int/s";
		}

		public string GetStaticUrl()
		{
			return "http://static.int.games.example/gapi/";
		}

		public string GetSigninUrl()
		{
			return "https://ssl.int.games.example/id/" + SignInPathway + "?ptrt=";
		}
	}
}
