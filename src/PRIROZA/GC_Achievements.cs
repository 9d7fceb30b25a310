/*
 * Keeps the game's achievement list and each entry's progress on a 0 to 100 scale, and turns
 * gameplay events into progress updates. The list is read from an XML resource, with progress
 * loaded from and saved to PlayerPrefs under "<id>_progress". When the user is signed in, updates
 * are also sent to the EvreNex achievements service, and a list fetched from it can replace the
 * local one. Gameplay code reports events through small counter methods, calls StartedLevel to
 * reset the per-level counters, and calls FinishedLevel to evaluate the level and then the
 * cumulative checks in CheckAchievementsProgress, which read totals from GC_Data. Gameplay
 * progress goes through updateAchievementProgress, which finds the entry by the id that
 * IdForAchievement picks for the current environment and sign-in state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using GAPI;
using GAPI_Impl;

namespace PRIROZA
{
	/// <summary>
	/// A GAPI_Service whose status moves between offline, connecting, firstUpload and connected as
	/// the methods below run. achievementList is shared by all of them and is replaced, not merged,
	/// on each load.
	/// </summary>
	public class GC_Achievements:GAPI_Service
	{

		/// <summary>
		/// IdForAchievement turns each value into a service id. These names are not the ids stored
		/// in achievementList.
		/// </summary>
		public enum e_Achievement
		{
			Dalekanium_Shell,
			Sonic_Pulse,
			Hover_25,            
			Hyper_Boost,                
			Hover_50,                
			Forcefield,                
			Phased_Energy_Blast,                
			Velocity_Boost,                
			Spread_fire,                
			Hover_100,                
			Extreme_Boost,                
			Elevate_Elevate,                
			Stunning_Work,                
			What_a_Stunner,                
			Stunned_Silence,                
			Stunslinger,                
			Eagle_Eyestalk,                
			Unstoppable,                
			Indestructible,                  
			Time_Lord,                
			Hero,
			Champion,
			Titan,
			Legend,
			Tardis_Trainer,                
			Tardis_Guru,                
			Tardis_Expert,                
			Tardis_Oracle,                
			Key_finder,                
			Key_grabber,                
			Key_master,                
			Time_Tripper,                
			Time_Tourist,                
			Time_Traveller,                
			Whoniversity_Challenge,                
			Wibbly_Wobbly,                
			Timey_Wimey,                
			Trapped_in_Time_Loop,                
			Dalek_Lemming,                  
			Supreme_Lemming,                  
			Sontar_HA,                  
			Dalek_Commander,                  
			Tactical_Wizard,                  
			Nest_Maker,                  
			Collect_orb_1,                  
			Collect_orb_2,                  
			Collect_orb_3,                  
			Collect_orb_4,                  
			Collect_orb_5,        
		}

		/// <summary>
		/// Only passed to PlayerDied, which does not read it.
		/// </summary>
		public enum e_DeathCause
		{
			Fall,
			ShotBySontaran,
			ShotByCyberman,
			TouchedByCybermat
		}

		/// <summary>
		/// Shared by every lookup. Its entries must carry the ids that IdForAchievement returns in
		/// the current state, or lookups return null.
		/// </summary>
		public List<Achievement> achievementList;

		/// <summary>
		/// Replaced by a new handler on each refreshAchievementsList call.
		/// </summary>
		GAPIAchievementsHandler getAchievementsSuccessHandler;
		/// <summary>
		/// Deaths since StartedLevel, counted by DiedInLevel and PlayerDied. Unstoppable and
		/// Indestructible need it to be 0.
		/// </summary>
		int m_deathInLevel;
		/// <summary>
		/// FinishedLevel compares this with stuns, switches and shield hits to decide
		/// Eagle_Eyestalk.
		/// </summary>
		int m_shotsFiredInLevel ;
		int m_shieldsShotAtInLevel ;
		int m_shotByEnemy;
		/// <summary>
		/// Per-level count only. The running total is kept in GC_Data.
		/// </summary>
		int m_enemiesStunnedInLevel;
		int m_switchFired;
		/// <summary>
		/// Set by StartedLevel and compared with fixed level names in FinishedLevel. It is null
		/// until the first StartedLevel.
		/// </summary>
		string m_currentLevel;
		/// <summary>
		/// Real time at StartedLevel. It stays 0 until then, so a FinishedLevel without a
		/// StartedLevel counts all time since start-up.
		/// </summary>
		float startingTime;

		public GC_Achievements ()
		{				
			// Loading happens at construction, so achievementList is filled from XML and
			// PlayerPrefs before any online step.
			offlineInitialisation ();

		}
		
		/// <summary>
		/// Rebuilds the local list from the XML resource and PlayerPrefs and marks the service
		/// offline. It is also the fallback when the online list cannot be fetched or comes back
		/// empty.
		/// </summary>
		public override void offlineInitialisation ()
		{
			
			serviceName = "GC_achievements";	
		
			GAPI_Center.DebugLog ("[GC_Achievements] : Init offline achievements");
			// A new list drops every entry, including any fetched from the service, before the XML
			// is read.
			achievementList = new List<Achievement> ();
			parseOfflineAchievementXML ();
			foreach (Achievement a  in achievementList) {
				// Missing keys default to 0.
				a.progress = PlayerPrefs.GetFloat (a.unlockableId + "_progress", 0);
				// Unlocked is derived only from the saved value: a stored 100 gives unlocked, and
				// 99.5 does not.
				a.unlocked = a.progress >= 100;
			}

			// At start-up the data store does not exist yet; GAPI_Center runs the checks once it does.
			if (GAPI_Center.GAPI_CenterInitialised ())
				CheckAchievementsProgress ();
			
		
			// Set last, after the optional checks, so the service reads as offline even when this
			// runs from the refresh handlers.
			status = GAPI_status.offline;


		}

		/// <summary>
		/// Appends one Achievement per &lt;achievement&gt; element found anywhere in the document.
		/// It does not clear the list, so the caller must create the list first, as
		/// offlineInitialisation does.
		/// </summary>
		public void parseOfflineAchievementXML ()
		{
			// The as cast yields null if the asset is missing or is not text, and the text read
			// below then throws.
			TextAsset textAsset = Resources.Load ("Data/GAPI/GAPI_achievements") as TextAsset;
		
			XmlDocument xmlDocument = new XmlDocument ();
			// LoadXml throws an XmlException if the resource is not well-formed XML.
			xmlDocument.LoadXml (textAsset.text);
		
			XmlNodeList nodeList = xmlDocument.GetElementsByTagName ("achievement");
		
			foreach (XmlNode xmlNode in nodeList) {
				XmlNodeList properties = xmlNode.ChildNodes;
				Achievement a = new Achievement ();

				// Only title, description and unlockableId children are read. Other children are
				// ignored, and a missing one leaves its field at its default. Progress is not set
				// here; offlineInitialisation sets it afterwards.
				foreach (XmlNode n in properties) {
					if (n.Name == "title") {
						a.title = n.InnerText;
					} else if (n.Name == "description") {
						a.description = n.InnerText;
					} else if (n.Name == "unlockableId") {
						a.unlockableId = n.InnerText;
					}
						
				}
			
				achievementList.Add (a);
			}
		
			GAPI_Center.DebugLog ("[GC_Achievements] : created " + nodeList.Count + " achievements from XML");
		}

		/// <summary>
		/// Asks the service for the user's achievements and, on success, replaces the local list
		/// with the one returned.
		/// </summary>
		public void refreshAchievementsList ()
		{
			// With the offline flag set, no request is made and the list stays as loaded.
			if (GAPI_Center.GC_OFFLINE_ACHIEVEMENTS) {
				return;
			}
			getAchievementsSuccessHandler = delegate (object list) {
				
				achievementList.Clear ();
				// The handler's argument is cast to List<Achievement>, so the service must pass
				// that type.
				achievementList.AddRange ((List<Achievement>)list);
				GAPI_Center.DebugLog ("[GC_Achievements] : refreshAchievementsList");
					
				string s = "[GC_Achievements] : Found " + achievementList.Count + " achievement(s):\n";
				foreach (Achievement a in achievementList) {
					s += a.description + " has a progress of " + a.progress + ". Is it unlocked? " + a.unlocked + "\n";
				}
					
				GAPI_Center.DebugLog (s);
				// An empty server list falls back to the XML list. offlineInitialisation sets
				// status to offline, which the line below then overwrites with connected.
				if (achievementList.Count == 0) {
					offlineInitialisation ();
				}

				status = GAPI_status.connected;

			};

			// Any failure drops back to the local list and offline status.
			GAPICompleteHandler errorHandler = delegate {
				GAPI_Center.DebugLog ("[GC_Achievements] : GAPIErrorHandler");
					
					
				//call offline functions
				offlineInitialisation ();
									
			};
		

			// Sends a request only while not connected. After a successful fetch, later calls send
			// nothing until status changes, including the call from updateAchievementProgress's
			// success handler.
			if (status != GAPI_status.connected) {
								
				EvreNex.achievements.GetAchievements (getAchievementsSuccessHandler, errorHandler, string.Empty);
			}
		

		
		}

		/// <summary>
		/// Starts the fetch, then marks the service as connecting. The handlers in
		/// refreshAchievementsList later move it to connected or offline.
		/// </summary>
		public override void onlineInitialisation ()
		{
			
			refreshAchievementsList ();
			
			
			status = GAPI_status.connecting;
		}



		/// <summary>
		/// Sends every local entry's progress to the service in a single SetAchievements call.
		/// </summary>
		public override void firstUpload ()
		{
			// Every achievement is sent with its local progress and no increment. The arrays are
			// parallel and are indexed by list position.
			string[] unlockableIds = new string[achievementList.Count];
			float[] progress = new float[achievementList.Count];
			bool[] increments = new bool[achievementList.Count];
			int i = 0;
			foreach (Achievement a in achievementList) {
				
				unlockableIds [i] = a.unlockableId;
				progress [i] = a.progress;
				
				
				increments [i] = false;
				i++;
			}
				
			GAPICompleteHandler completeHandler = delegate {
										
				GAPI_Center.DebugLog ("[GC_Achievements] : first upload successfull");

				// Only the success path sets connected. On error the handler just logs, so status
				// stays firstUpload.
				status = GAPI_status.connected;					
										
			};
				
			GAPICompleteHandler errHandler = delegate {
										
				GAPI_Center.DebugLog ("[GC_Achievements] : Error in   EvreNex.achievements.firstUpload");
			};
				
			EvreNex.achievements.SetAchievements (completeHandler, errHandler, unlockableIds, progress, increments);

			// Set after the request is issued. The complete handler later moves it to connected.
			status = GAPI_status.firstUpload;
		}

		public void UpdateAchievementProgress(e_Achievement p_achievement,float progress)
		{
			// Turns the enum into the id for the current state before updating.
			updateAchievementProgress(IdForAchievement(p_achievement),progress);
		}

		/// <summary>
		/// Clamps the value, saves it, and updates the list either directly or after the service
		/// confirms. A first completion is logged to analytics. Values below 100 are kept as given,
		/// so progress can go down, and unlocked always follows the new value.
		/// </summary>
		public void updateAchievementProgress (string achievementId, float progress)
		{
			//check for duplicates
			bool wasComplete = false;

			// The id must be in achievementList. Otherwise achievementWithID returns null and
			// reading progress throws.
			if(achievementWithID(achievementId).progress >= 100 ){
				wasComplete = true;
			}

			bool wasCompleted = false;
			// Example: 175 becomes 100 and counts as completed, while 40 stays 40 and leaves the
			// entry locked.
			if (progress >= 100) {
				progress = 100;
				wasCompleted = true;
			}
			// When signed in, the local list is not updated here. It changes only when the success
			// handler runs, so achievementWithID still returns the old progress until then.
			if (GAPI_Center.GAPI_isUserSignedIn ()) {
				

				GAPICompleteHandler completeHandler = delegate {

					achievementWithID (achievementId).progress = progress;
					achievementWithID (achievementId).unlocked = wasCompleted;
					// Per refreshAchievementsList, this sends a new fetch only if status is not
					// connected.
					refreshAchievementsList ();
				};
				
				GAPICompleteHandler errHandler = delegate {

					GAPI_Center.DebugLog ("Error in   EvreNex.achievements.SetAchievements");
				};
				GAPI_Center.DebugLog ("Try to update progress for achievement : " + achievementId + " to : " + progress + "%");
				
				// The last argument is true only when the clamped value reached 100.
				EvreNex.achievements.SetAchievement (completeHandler, errHandler, achievementId, progress, wasCompleted);
			} else {
				achievementWithID (achievementId).progress = progress;
				achievementWithID (achievementId).unlocked = wasCompleted;
			}
			
			
			// Saved whether or not the user is signed in, and before the service replies. The
			// local file therefore has the new value even if the service call fails.
			PlayerPrefs.SetFloat (achievementId + "_progress", progress);

			// Collect data for analytics
			if(wasComplete == false && progress >= 100)
			{
				// With an object named Winning present, the level name is the runtime type name of
				// its Winning component, not the scene name. Without that object, the loaded
				// scene's name is used.
				GameObject  win = GameObject.Find ("Winning");
				String level;
				if(win != null)
					level = win.GetComponent<Winning>().GetType().Name;
				else
					level = Application.loadedLevelName;

				StatLogger.LogEvent("game_achievement",achievementId,"game_level_name",level); 
			}
			
		}
		
		/// <summary>
		/// Sets every entry back to progress 1, on the 0 to 100 scale, and to locked. It does not
		/// write PlayerPrefs, so the next offlineInitialisation loads the earlier saved progress
		/// again.
		/// </summary>
		public void resetAchievements ()
		{
			
			GAPI_Center.DebugLog ("[GC_Achivements] : Reset achievements list");
			if (GAPI_Center.GAPI_isUserSignedIn ()) {
			
				// The reset sends 1.0 for every achievement. The local list is reset below whether
				// or not the user is signed in.
				string[] unlockableIds = new string[achievementList.Count];
				float[] progress = new float[achievementList.Count];
				bool[] increments = new bool[achievementList.Count];
				int i = 0;
				foreach (Achievement a in achievementList) {

					unlockableIds [i] = a.unlockableId;
					progress [i] = 1.0f;
				
                    
					increments [i] = false;
					i++;
					GAPI_Center.DebugLog ("Count : " + i);
				}
			
			
				GAPICompleteHandler completeHandler = delegate {
				
					GAPI_Center.DebugLog ("[GC_Achievements] : Achievements are now reset");
					
				
				};
			
				GAPICompleteHandler errHandler = delegate {
				
					GAPI_Center.DebugLog ("[GC_Achievements] : Error in   EvreNex.achievements.ResetAchievements");
				};
				GAPI_Center.DebugLog ("Length : " + unlockableIds.Length);
				for (int k = 0; k<unlockableIds.Length; k++) {
					GAPI_Center.DebugLog ("[" + k + "]" + unlockableIds [k] + " " + increments [k] + " " + progress [k]);
				}
				EvreNex.achievements.SetAchievements (completeHandler, errHandler, unlockableIds, progress, increments);
		
			}
			// Unlocked is set directly here rather than derived from progress.
			foreach (Achievement a in achievementList) {
				a.progress = 1;
				a.unlocked = false;
			}
		}

		/// <summary>
		/// Linear scan that returns the first entry with this id. It returns null when none
		/// matches, for example for the string.Empty from IdForAchievement's default.
		/// </summary>
		public Achievement achievementWithID (string id)
		{
			foreach (Achievement a in achievementList) {
				if (a.unlockableId == id) {
					return a;
				}
			}
			return null;
        }

        /// <summary>
        /// Same scan as achievementWithID, using the id for the current environment and sign-in
        /// state. FellToDeath and CheckAchievementsProgress read its result without a null check.
        /// </summary>
        public Achievement achievementWithName(e_Achievement p_achievement)
        {
            string id = IdForAchievement(p_achievement);
            foreach (Achievement a in achievementList)
            {
                if (a.unlockableId == id)
                {
                    return a;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets each entry's state at random without saving or sending anything. Range(0,100)
        /// yields 0 to 99, so &gt; 80 unlocks with odds of 19 in 100. An unlocked entry then has
        /// odds of 79 in 100 of being marked as already animated. Progress is set to 1.0 or 0.5,
        /// and unlocked is set directly instead of being derived from progress.
        /// </summary>
        public void RandomizeAchievementsStatus()
        {
            foreach (Achievement a in achievementList)
            {
                bool newStatus = UnityEngine.Random.Range(0,100) > 80;
                a.unlocked = newStatus;
                if (newStatus)
                {
                    a.progress = 1.0f;
                    if (UnityEngine.Random.Range(0, 100) > 20)
                    {
                        GC_Data.SetHasAnimatedAchievementWithID(a.unlockableId, 1);
                    }
                    else
                    {
                        GC_Data.SetHasAnimatedAchievementWithID(a.unlockableId, 0);
                    }
                }
                else
                {
                    a.progress = 0.5f;
                }
            }
        }

        /// <summary>
        /// Counts entries that are unlocked but not yet marked as animated in GC_Data, which is the
        /// same flag RandomizeAchievementsStatus sets.
        /// </summary>
        public int UnseenAchievementsNumber()
        {
            int unseenCount = 0;
            foreach (Achievement a in achievementList)
            {
                if (a.unlocked && GC_Data.HasAnimatedAchievementWithID(a.unlockableId) == false)
                {
                    unseenCount++;
                }
            }
            return unseenCount;
        }

        /// <summary>
        /// Needs a EvreNex in the scene; otherwise evreNex is null and reading environmentType throws.
        /// The TEST ids are used whenever the user is not signed in, so offline progress and the
        /// XML list must use the TEST ids. Enum values with no case return string.Empty.
        /// </summary>
        public string IdForAchievement(e_Achievement p_achievement)
        {
			// The scene is searched on every call. Nearly every update calls IdForAchievement, so
			// one FinishedLevel runs this search more than a dozen times.
			EvreNex evreNex = GameObject.FindObjectOfType<EvreNex>();

			GAPIEnvironmentType env = evreNex.environmentType;
            // Each case follows the same order: TEST or signed out gives the first id, LIVE gives
            // the second, and any other environment falls back to the first.
            switch (p_achievement)
            {
                case e_Achievement.Dalekanium_Shell :                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
					 	return "52103";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2824";
					}

                    return "52103";
                case e_Achievement.Sonic_Pulse:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52104";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2826";
					}
                    return "52104";
                case e_Achievement.Hover_25:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52105";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2828";
					}
					return "52105";
                case e_Achievement.Hyper_Boost:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52106";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2830";
					}
					return "52106";
                case e_Achievement.Hover_50:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52107";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2832";
					}
					return "52107";
                case e_Achievement.Forcefield:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52108";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2834";
					}
					return "52108";
                case e_Achievement.Phased_Energy_Blast:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52109";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2836";
					}
					return "52109";
                case e_Achievement.Velocity_Boost:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52110";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2838";
					}
					return "52110";
                case e_Achievement.Spread_fire:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52111";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2840";
					}
					return "52111";
                case e_Achievement.Hover_100:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52112";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2842";
					}
					return "52112";
                case e_Achievement.Extreme_Boost:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52113";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2844";
					}
					return "52113";
                case e_Achievement.Elevate_Elevate:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52114";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2846";
					}
					return "52114";
                case e_Achievement.Stunning_Work:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52115";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2848";
					}
					return "52115";
                case e_Achievement.What_a_Stunner:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52116";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2850";
					}
					return "52116";
                case e_Achievement.Stunned_Silence:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52117";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2852";
					}
					return "52117";
                case e_Achievement.Stunslinger:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52118";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2854";
					}
					return "52118";
                case e_Achievement.Champion:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52129";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2876";
					}
					return "52129";
                case e_Achievement.Dalek_Commander:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52149";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2916";
					}
					return "52149";
                case e_Achievement.Collect_orb_5:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52127";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2872";
					}
					return "52127";
                case e_Achievement.Collect_orb_3:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52125";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2868";
					}
					return "52125";
                case e_Achievement.Collect_orb_2:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52124";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2866";
					}
					return "52124";
                case e_Achievement.Collect_orb_4:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52126";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2870";
					}
					return "52126";
                case e_Achievement.Dalek_Lemming:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52146";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2910";
					}
					return "52146";
                case e_Achievement.Collect_orb_1:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52123";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2864";
					}
					return "52123";
                case e_Achievement.Eagle_Eyestalk:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52119";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2856";
					}
					return "52119";
                case e_Achievement.Hero:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52128";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2874";
					}
					return "52128";
                case e_Achievement.Indestructible:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52121";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2860";
					}
					return "52121";
                case e_Achievement.Key_finder:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52136";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2890";
					}
					return "52136";
                case e_Achievement.Key_grabber:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52137";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2892";
					}
					return "52137";
                case e_Achievement.Key_master:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52138";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2894";
					}
					return "52138";
                case e_Achievement.Legend:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52131";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2880";
					}
					return "52131";
                case e_Achievement.Nest_Maker:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52151";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2920";
					}
					return "52151";
                case e_Achievement.Sontar_HA:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52148";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2914";
					}
					return "52148";
                case e_Achievement.Time_Lord:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52122";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2928";
					}
					return "52122";
                case e_Achievement.Supreme_Lemming:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52147";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2912";
					}
					return "52147";
                case e_Achievement.Tactical_Wizard:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52150";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2918";
					}
					return "52150";
                case e_Achievement.Tardis_Expert:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52134";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2886";
					}
					return "52134";
                case e_Achievement.Tardis_Guru:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52133";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2884";
					}
					return "52133";
                case e_Achievement.Tardis_Oracle:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52135";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2888";
					}
					return "52135";
                case e_Achievement.Tardis_Trainer:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52132";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2882";
					}
					return "52132";
                case e_Achievement.Time_Tourist:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52140";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2898";
					}
					return "52140";
                case e_Achievement.Time_Traveller:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52141";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2900";
					}
					return "52141";
                case e_Achievement.Time_Tripper:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52139";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2896";
					}
					return "52139";
                case e_Achievement.Timey_Wimey:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52144";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2906";
					}
					return "52144";
                case e_Achievement.Titan:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52130";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2878";
					}
					return "52130";
                case e_Achievement.Trapped_in_Time_Loop:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52145";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2908";
					}
					return "52145";
                case e_Achievement.Unstoppable:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52120";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2858";
					}
					return "52120";
                case e_Achievement.Whoniversity_Challenge:                    
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52142";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2902";
					}
					return "52142";
                case e_Achievement.Wibbly_Wobbly:                     
					if(env == GAPIEnvironmentType.TEST || !GAPI_Center.GAPI_isUserSignedIn()){
						return "52143";
					}
					if(env == GAPIEnvironmentType.LIVE){
						return "2904";
					}
					return "52143";
                // The cases are not in enum order, but every enum value has one. Only a cast value
                // outside the enum reaches this line.
                default :
                    return string.Empty;
            }
        }

		/// <summary>
		/// Counts a fall in the total kept by GC_Data and a death in the level. Dalek_Lemming
		/// reaches 100 at 20 falls, so 5 falls give 25. Supreme_Lemming takes the raw count and
		/// reaches 100 at 100 falls, so 37 falls give 37. Each is skipped once its entry is
		/// unlocked.
		/// </summary>
		public void FellToDeath()
		{
			GC_Data.IncreaseFallToDeathCount();
			int total_fall_count = GC_Data.GetFallToDeathCound();

			if(achievementWithName(e_Achievement.Dalek_Lemming).unlocked == false){
				updateAchievementProgress(IdForAchievement(e_Achievement.Dalek_Lemming),((float)total_fall_count/20.0f) * 100 );
			}

			if(achievementWithName(e_Achievement.Supreme_Lemming).unlocked == false){
				updateAchievementProgress(IdForAchievement(e_Achievement.Supreme_Lemming),total_fall_count);
			}
			DiedInLevel ();
		}
		/// <summary>
		/// Counts as a death in the level, which blocks Unstoppable and Indestructible.
		/// </summary>
		public void ShotByEnemy()
		{
			m_shotByEnemy ++;
			DiedInLevel ();
		}
		/// <summary>
		/// Feeds both the per-level count used by Eagle_Eyestalk and the total that
		/// CheckAchievementsProgress turns into the stun ranks.
		/// </summary>
		public void StunAnEnemy()
		{
			m_enemiesStunnedInLevel ++;
			GC_Data.IncrementEnemiesStunned(1);
		}
		/// <summary>
		/// A shield hit counts as an accounted-for shot in the Eagle_Eyestalk check.
		/// </summary>
		public void ShotAShield()
		{
			m_shieldsShotAtInLevel ++;
		}
		public void DiedInLevel()
		{
			m_deathInLevel++;
		}
		/// <summary>
		/// For Eagle_Eyestalk, every shot must be matched by a stun, a switch or a shield hit.
		/// </summary>
		public void FiredAShot()
		{
			m_shotsFiredInLevel ++;
		}
		public void FiredASwitch()
		{
			m_switchFired ++;
		}

		public void PlayedForSeconds(float seconds)
		{
				
		}
		/// <summary>
		/// Must run before FinishedLevel for the same level. It clears the per-level counters and
		/// records the name and the start time from realtimeSinceStartup, which ignores time scale.
		/// </summary>
		public void StartedLevel(string levelName)
		{
			m_deathInLevel = 0;
			m_enemiesStunnedInLevel = 0;
			m_shotsFiredInLevel = 0;
			m_switchFired = 0;
			m_shieldsShotAtInLevel = 0;
			m_currentLevel = levelName;
			startingTime = Time.realtimeSinceStartup;
		}
		/// <summary>
		/// Evaluates achievements for the level set by StartedLevel. Only some checks require
		/// succeeded: Time_Lord, play time, Tardis and the Time_Tripper, Time_Tourist and
		/// Time_Traveller updates also run on failure. When signed in, each update sends its own
		/// request.
		/// </summary>
		public void FinishedLevel(bool succeeded)
		{
			// The play count is bumped before CheckAchievementsProgress, so Trapped_in_Time_Loop
			// already counts this play.
			if (m_currentLevel != null && m_currentLevel.Length > 0) {
				GC_Data.IncreasePlayCountForLevel (m_currentLevel);
			}
			CheckAchievementsProgress ();

			if(m_currentLevel == "Platformer4" && succeeded){
				updateAchievementProgress (IdForAchievement (e_Achievement.Key_grabber), 100);
			}
			else if (m_currentLevel == "Platformer6" && succeeded) 
			{
				updateAchievementProgress(IdForAchievement(e_Achievement.Key_master),100);
			}
			else if(m_currentLevel == "Platformer12")
			{
				// Platformer12 completes Time_Lord even when the level was failed.
				updateAchievementProgress(IdForAchievement(e_Achievement.Time_Lord),100);
			}

			/// Timey wimey / Wibbly wobbly
			int playTime = (int)(Time.realtimeSinceStartup - startingTime);
			// The int cast above drops the fraction, so 95.7 seconds adds 95.
			GC_Data.IncreaseTotalPlayTime(playTime);
			int newTotalPlayTime = GC_Data.GetTotalPlayTime();
			// Wibbly_Wobbly needs 3600 seconds in total and Timey_Wimey needs 7200. A total of
			// 1800 seconds gives 50 and 25.
			updateAchievementProgress(IdForAchievement(e_Achievement.Wibbly_Wobbly),((float)newTotalPlayTime/3600)*100);
			updateAchievementProgress(IdForAchievement(e_Achievement.Timey_Wimey),((float)newTotalPlayTime/7200)*100);
			

			/// Eagle Eyestalk
			Debug.Log ("Succeeded :" + succeeded + " -- Shots fired :"+m_shotsFiredInLevel + " -- enemies stunned : " + m_enemiesStunnedInLevel + " -- switches fired " + m_switchFired);
			// Needs at least one shot and every shot matched. For example, 6 shots against 3
			// stuns, 2 switches and 1 shield hit unlock it, while 7 shots do not.
			if (succeeded && m_shotsFiredInLevel > 0 && m_shotsFiredInLevel == m_enemiesStunnedInLevel + m_switchFired + m_shieldsShotAtInLevel) {
				updateAchievementProgress (IdForAchievement (e_Achievement.Eagle_Eyestalk), 100);
			}

			// Unstoppable and indestructible
			if(succeeded && m_deathInLevel==0){
				// Deaths from DiedInLevel, PlayerDied, FellToDeath and ShotByEnemy all count. Only
				// these two levels award anything here.
				if (m_currentLevel == "Platformer4")
				{
					updateAchievementProgress(IdForAchievement(e_Achievement.Unstoppable),100);
				}
				else if(m_currentLevel == "Platformer8")
				{
					updateAchievementProgress(IdForAchievement(e_Achievement.Indestructible),100);
				}
			}
			
			// Hero / Champion
			if (succeeded) {
				// Counts levels 1 to 4 whose best score is 3. Float division then gives 25 per
				// level, so 3 such levels give 75.
				float score = 0;
				for (int i =1; i<=4; i++) {
					if (GC_Data.GetBestScoreForLevel ("Platformer" + i) == 3) {
						score++;
					}
				}
				updateAchievementProgress(IdForAchievement(e_Achievement.Hero), score/4 * 100);

				float score2 = 0;
				for (int i =5; i<=8; i++) {
					if (GC_Data.GetBestScoreForLevel ("Platformer" + i) == 3) {
						score2++;
					}
				}
				updateAchievementProgress(IdForAchievement(e_Achievement.Champion), score2/4 * 100);

                float score3 = 0;
                for (int i = 9; i <= 12; i++)
                {
					if (GC_Data.GetBestScoreForLevel ("Platformer" + i) == 3) {
                        score3++;
                    }
                }
				updateAchievementProgress(IdForAchievement(e_Achievement.Titan), score3 / 4 * 100);

				// Legend uses all twelve levels, so 9 of 12 gives 75.
				updateAchievementProgress(IdForAchievement(e_Achievement.Legend), (score + score2 + score3) / 12 * 100);
              
			}
	
			// Tardis
			//for medals we don't check for success!
			float jscore = 0;
			// Twelve junctions are counted, but the divisors are 11, 8, 4 and 1. For example, 2
			// top medals give about 18.2, 25, 50 and 200, and the last is clamped to 100.
			for (int i =1; i<=12; i++) {
				if (GC_Data.GetBestMedalForLevel ("Junction" + i) == 3) {
					jscore++;
				}
			}
			
			updateAchievementProgress(IdForAchievement(e_Achievement.Tardis_Oracle), jscore/11 * 100);
			updateAchievementProgress(IdForAchievement(e_Achievement.Tardis_Expert), jscore/8 * 100);
			updateAchievementProgress(IdForAchievement(e_Achievement.Tardis_Guru), jscore/4 * 100);
			updateAchievementProgress(IdForAchievement(e_Achievement.Tardis_Trainer), jscore/1 * 100);


			// time tripper, time tourist, time traveller
			if (m_currentLevel == "Platformer1") {
				// These run whether or not the level succeeded. Platformer9 also completes
				// Whoniversity_Challenge.
				updateAchievementProgress (IdForAchievement (e_Achievement.Time_Tripper), 100);
			}
			if (m_currentLevel == "Platformer5") {
				updateAchievementProgress (IdForAchievement (e_Achievement.Time_Tourist), 100);
			}
			if (m_currentLevel == "Platformer9") {
				updateAchievementProgress (IdForAchievement (e_Achievement.Time_Traveller), 100);
				updateAchievementProgress (IdForAchievement (e_Achievement.Whoniversity_Challenge), 100);
			}


		}
		
		// can be called on menu start etc...
		public void CheckAchievementsProgress()
		{
			// The play counts are bumped by FinishedLevel, once a finished level.
			int playCount = 0;
			// Uses the highest play count of any single level from 1 to 12, not the sum. Four
			// plays of the busiest level give 40 toward Trapped_in_Time_Loop.
			for (int i = 1; i<=12; i++) {
				if(GC_Data.GetPlayCountForLevel("Platformer"+i) > playCount){
					playCount = GC_Data.GetPlayCountForLevel("Platformer"+i);
				}
			}
			updateAchievementProgress(IdForAchievement(e_Achievement.Trapped_in_Time_Loop),((float)playCount/10.0f) * 100 );


			// Set to 100 on every call, with no condition.
			updateAchievementProgress(IdForAchievement(e_Achievement.Key_finder),100);

			// tardis
			int artorn = GC_Data.TotalArtronCollected();
			// Any medal above 0 in junctions 1 to 11 completes the matching entry. Junction12 has
			// no entry here.
			if(GC_Data.GetBestMedalForLevel("Junction1") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Dalekanium_Shell),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction2") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Sonic_Pulse),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction3") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Hover_25),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction4") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Hyper_Boost),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction5") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Hover_50),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction6") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Forcefield),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction7") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Phased_Energy_Blast),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction8") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Velocity_Boost),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction9") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Spread_fire),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction10") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Hover_100),100);
			}
			if(GC_Data.GetBestMedalForLevel("Junction11") > 0){
				updateAchievementProgress(IdForAchievement(e_Achievement.Extreme_Boost),100);
			}

			// Ranks that are already unlocked are skipped, so only tiers not yet earned get a new
			// value.
			foreach(e_Achievement rank in DalekRanks()){
				Achievement ach = achievementWithName(rank);
				if(ach.unlocked == false){
					// Example: 120 artron against Collect_orb_2 (100 required) gives 120, which
					// is clamped to 100 (done).
					updateAchievementProgress(IdForAchievement(rank),((float)artorn / ArtronRequiredForAchievement(rank)) * 100.0f);
				}
			}

			// stun ranks
			int stunTotal = GC_Data.GetTotalEnemiesStunned();

			// Example: 35 stuns give 175 (clamped to 100), 70 and 35 for the three ranks.
			foreach(e_Achievement rank in StunRanks()){
				Achievement ach = achievementWithName(rank);
				if(ach.unlocked == false){
					updateAchievementProgress(IdForAchievement(rank),((float)stunTotal / StunRequiredForAchievement(rank)) * 100.0f);
				}
			}

		}

		/// <summary>
		/// Built anew on each call, in the same order as the rising thresholds in
		/// StunRequiredForAchievement.
		/// </summary>
		private List<e_Achievement>StunRanks (){
			return new List<e_Achievement> (new e_Achievement[] {
				e_Achievement.Stunning_Work,
				e_Achievement.What_a_Stunner,
				e_Achievement.Stunned_Silence
			});

		}

		/// <summary>
		/// Returns 0 for values outside StunRanks. Every listed rank has a case, so the stun loop
		/// never divides by 0.
		/// </summary>
		public int StunRequiredForAchievement (e_Achievement p_achievement)
		{
			switch (p_achievement) {
			case e_Achievement.Stunning_Work:
				return 20;
			case e_Achievement.What_a_Stunner:
				return 50;
			case e_Achievement.Stunned_Silence:
				return 100;
			default:
				return 0;
			}	
		}

		/// <summary>
		/// Built anew on each call, listing the ranks that CheckAchievementsProgress compares with
		/// the artron total.
		/// </summary>
		private List<e_Achievement>DalekRanks (){
			return new List<e_Achievement> (new e_Achievement[] {
				e_Achievement.Collect_orb_1,
				e_Achievement.Collect_orb_2,
				e_Achievement.Collect_orb_3,
				e_Achievement.Collect_orb_4,
				e_Achievement.Collect_orb_5
			});
		}
		/// <summary>
		/// Thresholds rise 50, 100, 200, 500, 1000. Every rank in DalekRanks has a case, so the
		/// default 0 is never used as a divisor there.
		/// </summary>
		public int ArtronRequiredForAchievement (e_Achievement p_achievement)
		{
			switch (p_achievement) {
			case e_Achievement.Collect_orb_1:
				return 50;
			case e_Achievement.Collect_orb_2:
				return 100;
			case e_Achievement.Collect_orb_3:
				return 200;
			case e_Achievement.Collect_orb_4:
				return 500;
			case e_Achievement.Collect_orb_5:
				return 1000;
			default:
				return 0;
			}	
		}

		/// <summary>
		/// Counts one death per call whatever the cause, the same as DiedInLevel.
		/// </summary>
		public void PlayerDied (e_DeathCause cause)
		{
			m_deathInLevel++;
		}



	}		
}
