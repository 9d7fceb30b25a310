/*
 * Entry component that wires the SDK together. On Start it builds the service and game details
 * from its inspector fields, looks up the sibling module components on the same GameObject,
 * initialises four of them, and selects the environment. Everything is exposed through static
 * fields, so the modules reach each other and the shared service through this class, and a second
 * instance would overwrite them all. Until Start has run, these statics are null.
 */
using UnityEngine;
namespace GAPI
{
	public class EvreNex : MonoBehaviour
	{
		public GAPIEnvironmentType environmentType = GAPIEnvironmentType.TEST;
		public string serviceName = string.Empty;
		public string serviceSecret = string.Empty;
		public string gameName = string.Empty;
		public string gameVersion = string.Empty;
		public string signInPathway = string.Empty;
		
		public static IEnvironment environment;
		public static EvreNexService service;
		public static EvreNexGameDetails gameDetails;
		
		public static EvreNexRequestQueue requestQueue;
		public static UserDetails userDetails;
		public static SendToAFriend sendToAFriend;
		public static IStats iStats;
		public static UserStorage userStorage;
		public static Highscores highscores;
		public static TemporaryStorage temporaryStorage;
		public static Achievements achievements;
		public static DataModule dataModule;
		public static JSInterface jsInterface;
		
		public EvreNex()
		{
		}
		
	    // Use this for initialization
	    void Start ()
	    {
			//Init the static members
			service = new EvreNexService(serviceName, serviceSecret);
			gameDetails = new EvreNexGameDetails(gameName, gameVersion);
			
			// GetComponent returns null for a missing component, and the Init calls below would
			// then throw, so these components must sit on this same GameObject.
			jsInterface = this.GetComponent<JSInterface>();
			requestQueue = this.GetComponent<EvreNexRequestQueue>();
			userDetails = this.GetComponent<UserDetails>();
			sendToAFriend = this.GetComponent<SendToAFriend>();
			userStorage = this.GetComponent<UserStorage>();
			iStats = this.GetComponent<IStats>();
			highscores = this.GetComponent<Highscores>();
			temporaryStorage = this.GetComponent<TemporaryStorage>();
			achievements = this.GetComponent<Achievements>();
			dataModule = this.GetComponent<DataModule>();
			
			// jsInterface.Init runs before dataModule.Init, which immediately calls InjectJS on
			// it.
			jsInterface.Init();
			dataModule.Init();
			userDetails.Init();
			iStats.Init();
			
			// The environment is set last, so code run during the Init calls above sees a null
			// environment unless SetEnvironment was called earlier.
			SetEnvironment(environmentType, signInPathway);	
	    }
	
		public static IEnvironment GetEnvironment()
		{
			return environment;
		}
		
		public static void SetEnvironment( GAPIEnvironmentType environmentType, string pathway )
		{
			// An enum value without a matching case leaves the previous environment in place.
			switch( environmentType )
			{
				case GAPIEnvironmentType.EXTDEV:
					environment = new ExtdevEnvironment( pathway );
					break;
				case GAPIEnvironmentType.INTEGRATION:
					environment = new IntegrationEnvironment( pathway );
					break;
				case GAPIEnvironmentType.LIVE:
					environment = new LiveEnvironment( pathway );
					break;
				case GAPIEnvironmentType.SANDBOX:
					environment = new SandboxEnvironment( pathway );
					break;
				case GAPIEnvironmentType.STAGING:
					environment = new StagingEnvironment( pathway );
					break;
				case GAPIEnvironmentType.TEST:
					environment = new TestEnvironment( pathway );
					break;
			}
		}
		
		public static EvreNexService GetService()
		{
			return service;
		}
		
		public static void SetService( EvreNexService service )
		{
			// Replaces the service whose name and secret the modules here read when they build
			// URIs and checksums.
			EvreNex.service = service;
		}
	}
}
