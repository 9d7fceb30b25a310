/*
 * Startup gate for the game: it logs a load event, refreshes the remote kill switch in a coroutine
 * when the cached copy is stale, and on Android may start fetching the expansion (OBB) file from
 * the store. The two coroutines report through the obbLoaded and killswitchLoaded fields. Update
 * loads the next scene only when both are done and the kill switch is off, and shows the
 * unavailable message when it is on.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.Runtime.InteropServices;

public class Bootstrap : MonoBehaviour {
	
	private const string KILL_SWITCH_DATA = "killSwitchData";
	private const string LAST_KILL_SWITCH_UPDATE = "lastKillSwitchUpdate";
	/// <summary>
	/// The kill flag and the cache time share one PlayerPrefs int: the flag is the masked bit and
	/// the cache time the lower bits, so 60 minutes with the switch on is stored as 60 |
	/// KILL_SWITCH_MASK and reads back as true and 60.
	/// </summary>
	private const int KILL_SWITCH_MASK = 0x1000000;
	private const int CACHE_TIME_MASK = 0x0FFFFFF;

	//Player Prefs cache
	private bool killSwitch = true;
	private int killSwitchCacheTime = 60;
	
    public GameObject failedMessage;
    public GameObject unavailableMessage;

	/// <summary>
	/// Frame countdown set once the scene load is requested; if this object is still updating three
	/// frames later, the failure message appears.
	/// </summary>
	private int displayMessageCount = 0;
	private bool obbLoaded = false;
	private bool killswitchLoaded = false;
	private int lastKillSwitchUpdate = 0;
	private bool applicationStarted = false;

    [DllImport("videocallbackwrapper")]
    private static extern void StartVideoWrapperPlugin();
	void Start()
	{
        StartVideoWrapperPlugin();
		StatLogger.LogEvent("game_loaded", "true", "game_entry_point", "main");
		
		InitialiseKillSwitchValues();
		
		// Minutes since DateTime.MinValue; with nothing stored, lastKillSwitchUpdate is 0, so the
		// gap is huge and the first run always refreshes.
		int totalMinutes = (int)(DateTime.Now - DateTime.MinValue).TotalMinutes;
		if (totalMinutes - lastKillSwitchUpdate > killSwitchCacheTime)
		{
			killswitchLoaded = false;
			StartCoroutine(CoroutineUpdateKillswitch());
		}
		else
		{
			killswitchLoaded = true;
		}
		

        bool wait_for_obb = false;
		
		try
		{
			if (Application.platform == RuntimePlatform.Android && GooglePlayDownloader.RunningOnAndroid())
			{
				string installerPackage = string.Empty;
				
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					AndroidJavaObject player = jc.GetStatic<AndroidJavaObject>("currentActivity");
					installerPackage = player.Call<AndroidJavaObject>("getPackageManager").Call<string>("getInstallerPackageName", player.Call<string>("getPackageName"));
				}
				
				Debug.Log("installer is " + installerPackage);
				
				// A fetch starts only when an expansion path exists, the main OBB is absent and
				// the installer is the Play Store.
				if (GooglePlayDownloader.GetExpansionFilePath() != null && GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()) == null && installerPackage == "com.android.vending")
				{
					Debug.Log("Fetching OBB from store");
					GooglePlayDownloader.FetchOBB();
					wait_for_obb = true;

                    StartCoroutine(CoroutineLoadLevel());
				}
			}
		}
		catch
		{
		}
        // With no fetch started, or if the Android checks threw, the OBB step counts as done.
        if (!wait_for_obb)
        {
            obbLoaded = true;
        }
	}
	
	void Update()
	{
		if (displayMessageCount > 0)
		{
			displayMessageCount--;
			if (displayMessageCount == 0)
			{
				failedMessage.SetActive(true);
			}
		}
		if (obbLoaded && killswitchLoaded && !killSwitch && !applicationStarted)
		{
			Application.LoadLevel(Application.loadedLevel + 1);
			displayMessageCount = 3;
			applicationStarted = true;
		}
		
		if (killswitchLoaded && killSwitch)
        {
            unavailableMessage.SetActive(true);
        }
	}
	
    protected IEnumerator CoroutineLoadLevel() {       
        bool	obbLoaded = false;
        int     iterations = 0;
        // Polls every 0.5 s, at most 10 times (about 5 s); this local obbLoaded hides the field,
        // which is set only on success, so a failed fetch leaves startup waiting behind the
        // failure message.
        while (!obbLoaded && iterations < 10) 
        {
            yield return new WaitForSeconds(0.5f);
            if (GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()) != null)
            {
                obbLoaded = true;
            }	
            iterations++;
		}
		if (!obbLoaded) 
        {
            Debug.Log("Failed to load OBB");
			failedMessage.SetActive(true);
			yield return new WaitForSeconds(5f);
        }
		else
		{
			this.obbLoaded = true;
		}
    }
	private IEnumerator CoroutineUpdateKillswitch()
	{
		
		float downloadTime = Time.fixedTime;
		
		WWW killswitchXmlFile = new WWW("https://killswitch-service.example/apps/dr-who-coding-game/killswitch.xml?apikey=YOUR_API_KEY");
		// Waits at most about 3 s of fixed time, checked every 0.5 s, before giving up on the
		// download.
		while(!killswitchXmlFile.isDone && Time.fixedTime < downloadTime+3)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		bool errorInXml = false;
		
		if (killswitchXmlFile.isDone && string.IsNullOrEmpty(killswitchXmlFile.error))
		{
			XmlDocument file = new XmlDocument();
			// With no resolver, the parser loads no external DTDs or entities.
			file.XmlResolver = null;
			try
			{
				file.LoadXml(killswitchXmlFile.text);
	
				if (file.DocumentElement.Name.ToLower() != "killswitch")
				{
					errorInXml = true;
				}
				else
				{
					XmlNodeList kills = file.DocumentElement.GetElementsByTagName("kill");
	
					// More than one kill element is an error; with none, the cached killSwitch
					// stays as it was.
					if (kills.Count > 1)
					{
						errorInXml = true;
					}
					else
					{
						foreach (XmlElement kill in kills)
						{
							killSwitch = kill.InnerText.Equals("true", StringComparison.InvariantCultureIgnoreCase);
						}
						
					}
					
					XmlNodeList times = file.DocumentElement.GetElementsByTagName("cacheTime");
					
					if (times.Count > 1)
					{
						errorInXml = true;
					}
					else
					{
						foreach (XmlElement time in times)
						{
							// Cache time is capped at 240 minutes; non-numeric text throws and is
							// caught as an XML error.
							killSwitchCacheTime = Mathf.Min(240, Convert.ToInt32(time.InnerText));
						}
					}
				}
			}
			catch
			{
				errorInXml = true;
			}
			
			yield return new WaitForSeconds(0.5f);
			
			// On error nothing is saved, though values already parsed into the fields still apply
			// for this session.
			if (errorInXml)
			{
				killswitchLoaded = true;	
			}
			else
			{
				int killSwitchData = killSwitchCacheTime | (killSwitch ? KILL_SWITCH_MASK : 0);
				PlayerPrefs.SetInt(KILL_SWITCH_DATA, killSwitchData); 
				int minutesNow = (int)(DateTime.Now - DateTime.MinValue).TotalMinutes;
				PlayerPrefs.SetInt(LAST_KILL_SWITCH_UPDATE, minutesNow); 
				killswitchLoaded = true;			
			}
		}
		else
		{
			// A failed or timed-out download also ends the check, leaving the values read from
			// PlayerPrefs.
			killswitchLoaded = true;	
		}
	}
	private void InitialiseKillSwitchValues()
	{
		if (PlayerPrefs.HasKey(KILL_SWITCH_DATA))
		{
			int data = PlayerPrefs.GetInt(KILL_SWITCH_DATA);
			killSwitch = (data & KILL_SWITCH_MASK) == KILL_SWITCH_MASK;
			killSwitchCacheTime = data & CACHE_TIME_MASK;
		}
		else
		{
			killSwitch = false;
			killSwitchCacheTime = 60;
		}
		if (PlayerPrefs.HasKey(LAST_KILL_SWITCH_UPDATE))
		{
			lastKillSwitchUpdate = PlayerPrefs.GetInt(LAST_KILL_SWITCH_UPDATE);
		}
		else
		{
			lastKillSwitchUpdate = 0;
		}
	}
}
