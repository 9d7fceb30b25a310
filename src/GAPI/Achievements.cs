/*
 * Fetches and updates achievements and unlockables for the current EvreNex service through the
 * shared request queue. It keeps results in an in-memory cache so that later reads skip the
 * network. Each public method builds a URI from the service name, queues a request, and in the
 * completion callback checks the response's "success" flag before calling the success or error
 * handler. Fetched achievements are parsed into Achievement objects and stored in a per-service
 * cache dictionary, and successful progress updates are written back into that cached list. The
 * cache lives on this component instance, so it is gone when the component is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GAPI
{
    public class Achievements : MonoBehaviour
	{
		
		/// <summary>
		/// CACHE_NAME and CACHE_PARENT_NAME key the two achievement maps inside each per-service
		/// cache. UNLOCKABLES_CACHE_NAME keys the unlockables list directly in the top-level cache.
		/// </summary>
		private const string CACHE_NAME = "ACHIEVEMENTS";
		private const string CACHE_PARENT_NAME = "ACHIEVEMENTS_PARENT";
		private const string UNLOCKABLES_CACHE_NAME = "UNLOCKABLES";
		
		private const string ACHIEVEMENT_PARENT_PROGRESS = "achievement_parent_progress";
		private const string ACHIEVEMENT_PROGRESS = "achievement_progress";
		private const string ACHIEVEMENT_PROGRESS_LIST = "achievement_progress_list";
		
		/// <summary>
		/// The top-level cache holds the unlockables list and one nested dictionary per service
		/// name; those nested dictionaries are created by GetServiceCache or SetServiceCache.
		/// </summary>
		private Dictionary<string, object> cache;
		/// <summary>
		/// Holds per-service lists, read by GetAchievementsForService and written by
		/// SerAchievementsList.
		/// </summary>
		private Dictionary<string, List<Achievements>> achievementsListDictionary;
		
		public Achievements()
		{
			cache = new Dictionary<string, object>();
			achievementsListDictionary = new Dictionary<string, List<Achievements>>();
		}
		
		public void GetUnlockables(GAPIAchievementsHandler successHandler, GAPICompleteHandler errorHandler)
		{
			// A cached list is handed back synchronously, before this method returns, while a
			// network result arrives later through the callback, so callers must handle both
			// timings.
			if(cache.ContainsKey(UNLOCKABLES_CACHE_NAME))
			{
				successHandler(cache[UNLOCKABLES_CACHE_NAME]);
				return;
			}
			
	        Dictionary<string, object> requestPayload = new Dictionary<string, object>();
			string requestURI = "unlockables/" + EvreNex.service.name;
			GAPIRequestCompleteCallback completeCallback = delegate(Dictionary<string, object> data){
				
				// A response with no "success" key counts as a failure.
				if(data.ContainsKey("success") && (bool)data["success"])
				{
					// Parsing also stores the list in the cache, so the next call takes the early
					// return above.
					object achievementList = GetUnlockablesListWithResponse(data);
					successHandler(achievementList);
				}
				else
				{
					errorHandler();
				}
			};
			
			EvreNexRequest request = new EvreNexRequest(GAPIRequestType.GAPI, requestURI, GAPIRequestMethod.GET, completeCallback, requestPayload);
			EvreNex.requestQueue.MakeRequest(request);
		}
		
		public void GetAchievements(GAPIAchievementsHandler successHandler, GAPICompleteHandler errorHandler, string from)
		{
			Dictionary<string, object> requestPayload = new Dictionary<string, object>();
			string cacheName = CACHE_NAME;
			// Only the exact, case-sensitive string "parent" selects the parent cache key and adds
			// from=children to the request. Any other value, including null, uses the plain key.
			if( from == "parent" )
			{
				cacheName = CACHE_PARENT_NAME;
				requestPayload.Add("from", "children");
			}
			
			// This check looks in the top-level cache, keyed by the cache name rather than by
			// service.
			if( cache.ContainsKey(cacheName) )
			{
				successHandler(cache[cacheName]);
				return;
			}
			
			string requestURI = "achievements/" + EvreNex.service.name;
			GAPIRequestCompleteCallback completeCallback = delegate(Dictionary<string, object> data){
				
				if(data.ContainsKey("success") && (bool)data["success"])
				{
					// The handler may receive either a List<Achievement> or a dictionary of lists,
					// depending on the response shape; see GetAchievementsListWithResponse.
					object achievementList = GetAchievementsListWithResponse(data, EvreNex.service.name);
					successHandler(achievementList);
				}
				else
				{
					errorHandler();
				}
			};
			
			EvreNexRequest request = new EvreNexRequest(GAPIRequestType.GAPI, requestURI, GAPIRequestMethod.GET, completeCallback, requestPayload);
			EvreNex.requestQueue.MakeRequest(request);
		}

		/// <summary>
		/// ids, progressNums and isComplete are parallel arrays indexed together. The loop runs
		/// ids.Length times, so a shorter progressNums or isComplete throws
		/// IndexOutOfRangeException, and an empty ids still sends a request.
		/// </summary>
		public void SetAchievements(GAPICompleteHandler successHandler, GAPICompleteHandler errorHandler, string[] ids, float[] progressNums, bool[] isComplete)
		{
			AchievementProgressList achievementList = new AchievementProgressList();
			
			for(int i = 0; i < ids.Length; i++)
			{
				AchievementProgress achievementProgress = new AchievementProgress( ids[i], progressNums[i], isComplete[i] );
				achievementList.AddEntry( achievementProgress );
			}
			
			// GetPayload stamps the time and checksum here, when the request is built, not when
			// the queue sends it.
			Dictionary<string, object> requestPayload = achievementList.GetPayload();
			
			string requestURI = "achievements/" + EvreNex.service.name + "/update";
			GAPIRequestCompleteCallback completeCallback = delegate(Dictionary<string, object> data){
				
				if(data.ContainsKey("success") && (bool)data["success"])
				{
					// The callback closes over achievementList, so the cache update uses exactly
					// the entries that were sent. It makes one UpdateAchievementInList call per
					// entry before the caller is told of success.
					for( int i = 0; i < achievementList.entries.Count; i++ )
					{
						AchievementProgress achievementProgress = achievementList.entries[i];
						UpdateAchievementInList( achievementProgress, EvreNex.service.name );
					}
					successHandler();
				}
				else
				{
					errorHandler();
				}
			};
			
			EvreNexRequest request = new EvreNexRequest(GAPIRequestType.GAPI, requestURI, GAPIRequestMethod.POST, completeCallback, requestPayload);
			EvreNex.requestQueue.MakeRequest(request);
		}

		public void SetAchievement(GAPICompleteHandler successHandler, GAPICompleteHandler errorHandler, string id, float progress, bool unlocked)
		{
			AchievementProgress achievementProgress = new AchievementProgress( id, progress, unlocked );
			
			Dictionary<string, object> requestPayload = achievementProgress.GetPayload();
			
			// Unlike SetAchievements, this posts a single entry to a URI ending in the achievement
			// id.
			string requestURI = "achievements/" + EvreNex.service.name + "/" + id;
			GAPIRequestCompleteCallback completeCallback = delegate(Dictionary<string, object> data){
				
				if(data.ContainsKey("success") && (bool)data["success"])
				{
					UpdateAchievementInList( achievementProgress, EvreNex.service.name );
					successHandler();
				}
				else
				{
					errorHandler();
				}
			};
			
			EvreNexRequest request = new EvreNexRequest(GAPIRequestType.GAPI, requestURI, GAPIRequestMethod.POST, completeCallback, requestPayload);
			EvreNex.requestQueue.MakeRequest(request);
		}

		/// <summary>
		/// The progress payload is built with the passed service's name and secret, but the URI
		/// still uses the current EvreNex.service name. Success does not touch the local cache.
		/// </summary>
		public void SetParentAchievement(GAPICompleteHandler successHandler, GAPICompleteHandler errorHandler, string id, float progress, bool unlocked, EvreNexService service)
		{
			AchievementParentProgress achievementProgress = new AchievementParentProgress( id, progress, service.name, service.secret, unlocked );
			
			Dictionary<string, object> requestPayload = achievementProgress.GetPayload();
			
			string requestURI = "achievements/" + EvreNex.service.name + "/" + id;
			GAPIRequestCompleteCallback completeCallback = delegate(Dictionary<string, object> data){
				
				if(data.ContainsKey("success") && (bool)data["success"])
				{
					successHandler();
				}
				else
				{
					errorHandler();
				}
			};
			
			EvreNexRequest request = new EvreNexRequest(GAPIRequestType.GAPI, requestURI, GAPIRequestMethod.POST, completeCallback, requestPayload);
			EvreNex.requestQueue.MakeRequest(request);
		}
		

		
		//############## CACHE METHODS ##############//

		
		private void UpdateAchievementInList(AchievementProgress achievementProgress, string serviceName)
		{
			Dictionary<string, object> serviceCache = GetServiceCache(serviceName);
			
			Dictionary<string, List<Achievement>> achievements = new Dictionary<string, List<Achievement>>();
			// GetServiceCache always seeds this key, so the null check only matters if a null was
			// stored there later.
			if( serviceCache[ CACHE_NAME ] != null)
			{
				achievements = (Dictionary<string, List<Achievement>>)serviceCache[ CACHE_NAME ];
			}
			
			// Only a list stored under this service's own name is updated. If the service has no
			// such list, the unchanged map is written back.
			if( achievements.ContainsKey(serviceName) )
			{
				List<Achievement> achievementList = achievements[serviceName];
				
				for( int i = 0; i < achievementList.Count; i++ )
				{
					Achievement achievement = achievementList[i];
					// An entry matches when either its name or its unlockableId equals the
					// progress id, so one progress can update several entries.
					if( achievement.name == achievementProgress.unlockableId || achievement.unlockableId == achievementProgress.unlockableId )
					{
						achievement.progress = achievementProgress.progress;
						achievement.unlocked = achievementProgress.unlocked;
					}
					// Assigning the element back keeps the list correct even if Achievement is a
					// value type.
					achievementList[i] = achievement;
				}
				achievements[ serviceName ] = achievementList;
			}
			
			serviceCache = SetServiceCache(serviceName, CACHE_NAME, achievements);
		}
		
		
		
		
		//############## DATA MANIPULATION METHODS ##############//
		
		private object GetAchievementsListWithResponse(Dictionary<string, object> response, string serviceName)
		{
			Dictionary<string, object> serviceCache = GetServiceCache(serviceName);
			
			// The runtime type name decides the shape. A List<object> gives "list`1", which
			// contains "list", while a Dictionary<string, object> gives "dictionary`2", which does
			// not.
			string type = GetObjectTypeString(response["achievements"]);
			if( !type.Contains("list") )
			{
				Dictionary<string, List<Achievement>> dictAchievements = new Dictionary<string, List<Achievement>>();
				
				// Existing parent entries are copied first, so services missing from this response
				// keep their cached lists, while keys present in the response replace them.
				Dictionary<string, List<Achievement>> origDictAchievements = (Dictionary<string, List<Achievement>>) serviceCache[ CACHE_PARENT_NAME ];
				foreach(string key in origDictAchievements.Keys)
				{
					List<Achievement> achievementList = (List<Achievement>)origDictAchievements[key];
					dictAchievements[key] = achievementList;
				}
				
				Dictionary<string, object> responseAchievements = (Dictionary<string, object>)response["achievements"];
				foreach(string key in responseAchievements.Keys)
				{
					List<Achievement> achievementList = new List<Achievement>();
					// Each value must be a list of dictionaries; any other shape throws
					// InvalidCastException on these casts.
					List<object> achievements = (List<object>)responseAchievements[key];
					foreach(object achievementData in achievements)
					{
						Dictionary<string, object> dict = (Dictionary<string, object>)achievementData;
						Achievement newAchievement = new Achievement(dict);
						
						achievementList.Add(newAchievement);
					}
					
					
					dictAchievements[key] = achievementList;
				}
				serviceCache = SetServiceCache(serviceName, CACHE_PARENT_NAME, dictAchievements);
				
				// Returns the whole merged dictionary, not only the keys that came in this
				// response.
				return dictAchievements;
			}
			else
			{
				Dictionary<string, List<Achievement>> dictAchievements = new Dictionary<string, List<Achievement>>();
				List<Achievement> achievementList = new List<Achievement>();
				List<object> achievements = (List<object>)response["achievements"];
				foreach(object achievementData in achievements)
				{
					Dictionary<string, object> dict = (Dictionary<string, object>)achievementData;
					Achievement newAchievement = new Achievement(dict);
					
					achievementList.Add(newAchievement);
				}
				
				// The flat list is stored under the service name inside a fresh map, replacing any
				// list cached before, and the caller gets only the list itself.
				dictAchievements[serviceName] = achievementList;
				
				serviceCache = SetServiceCache(serviceName, CACHE_NAME, dictAchievements);
				return achievementList;
			}
		}
		
		private List<Unlockable> GetUnlockablesListWithResponse(Dictionary<string, object> response)
		{
			List<Unlockable> unlockablesList = new List<Unlockable>();
			List<object> unlockables = (List<object>)response["unlockables"];
			foreach(object unlockableData in unlockables)
			{
				Dictionary<string, object> dict = (Dictionary<string, object>)unlockableData;
				Unlockable unlockable = new Unlockable(dict);
		        
				unlockablesList.Add(unlockable);
			}
			
			// The list is stored in the top-level cache rather than a per-service one, so every
			// service name shares one unlockables list on this instance.
			cache[UNLOCKABLES_CACHE_NAME] = unlockablesList;
			return unlockablesList;
		}
		
		private string GetObjectTypeString(object obj)
		{
			return obj.GetType().Name.ToLower();
		}
		
		private List<Achievements> GetAchievementsForService(string serviceName)
		{
			// Returns null, not an empty list, when nothing has been stored for the service.
			return ( achievementsListDictionary.ContainsKey( serviceName ) ? achievementsListDictionary[ serviceName ] : null );
		}
		
		private List<Achievements> GetAchievementsList()
		{
			string serviceName = EvreNex.service.name;
			return GetAchievementsForService(serviceName);
		}
		
		/// <summary>
		/// Always keys by the current EvreNex.service name, whatever service the list came from.
		/// </summary>
		private void SerAchievementsList(List<Achievements> achievementsList)
		{
			string serviceName = EvreNex.service.name;
			
			achievementsListDictionary[serviceName] = achievementsList;
		}
		
		private Dictionary<string,object> GetServiceCache(string serviceName)
		{
			// A missing or null entry is replaced by a new map with both achievement keys seeded
			// with empty dictionaries, so callers can index either key without a check.
			if( !cache.ContainsKey(serviceName) || cache[ serviceName ] == null )
			{
				cache[serviceName] = new Dictionary<string,object>{ { CACHE_NAME, new Dictionary<string, List<Achievement>>() }, { CACHE_PARENT_NAME, new Dictionary<string, List<Achievement>>() } };
			}
			
			return (Dictionary<string,object>)cache[serviceName];
		}
		
		private Dictionary<string,object> SetServiceCache(string serviceName, string key, object value)
		{
			// Repeats the seeding from GetServiceCache, so a set on an unseen service still leaves
			// both keys present.
			if( !cache.ContainsKey(serviceName) || cache[ serviceName ] == null  )
			{
				cache[serviceName] = new Dictionary<string,object>{ { CACHE_NAME, new Dictionary<string, List<Achievement>>() }, { CACHE_PARENT_NAME, new Dictionary<string, List<Achievement>>() } };
			}
			
			((Dictionary<string,object>)cache[serviceName])[key] = value;
			
			return (Dictionary<string,object>)cache[serviceName];
		}
	}
}
