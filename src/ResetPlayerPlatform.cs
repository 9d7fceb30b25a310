/*
 * Kills the player once its triggers have held for the action delay, and records a fall-to-death
 * achievement when the achievement service is initialised.
 */
using UnityEngine;
using PRIROZA;

public class ResetPlayerPlatform : PlatformWithAction
{	
	public override void PerformWarning() {}

	public override void StopAction() {}
	
	public override void PerformAction() 
	{
		if( GAPI_Center.GAPI_CenterInitialised() )
		{
			GAPI_Center.achievements.FellToDeath();
		}
		
        GameObject.FindObjectOfType<DalekControl>().StartDeathSequence();
	}
}
