/*
 * Holds the game name and version that EvreNex.Start copies from its inspector fields.
 */
using UnityEngine;

namespace GAPI
{
	public class EvreNexGameDetails
	{
		public string gameName;
		public string gameVersion;
		
		public EvreNexGameDetails( string gameName, string gameVersion )
		{
			this.gameName = gameName;
			this.gameVersion = gameVersion;
		}
	}
}
