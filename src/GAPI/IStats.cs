/*
 * Sends analytics events as single GET requests to the environment's stats URL, each in its own
 * coroutine, so events are neither queued nor ordered and a failure is only logged. Init copies
 * the game name and version from EvreNex.gameDetails; events sent before it carry empty strings
 * for both.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GAPI
{
	public class IStats : MonoBehaviour
	{
		private string gameName = string.Empty;
		private string gameVersion = string.Empty;
		
		public IStats()
		{
		}
		
		public void Init()
		{
			gameName = EvreNex.gameDetails.gameName;
			gameVersion = EvreNex.gameDetails.gameVersion;
		}
		
		//One GET to the stats URL; the labels go in the query next to the action
		public void ActionEvent(string actionName, string actionType, Dictionary<string, object> labels)
		{
			Dictionary<string, object> query = new Dictionary<string, object>{
				{"action_name", actionName},
				{"action_type", actionType},
				{"game_name", gameName},
				{"game_version", gameVersion}
			};
			if(labels != null)
			{
				foreach(KeyValuePair<string, object> label in labels)
				{
					// A label with one of the four fixed keys replaces that key's value.
					query[label.Key] = label.Value;
				}
			}
			
			List<string> fields = new List<string>();
			foreach(KeyValuePair<string, object> field in query)
			{
				// A null value is sent as an empty parameter, such as level=.
				fields.Add(Uri.EscapeDataString(field.Key) + "=" + Uri.EscapeDataString(field.Value == null ? string.Empty : field.Value.ToString()));
			}
			StartCoroutine(Send(new WWW(EvreNex.environment.GetStatsUrl() + "?" + string.Join("&", fields.ToArray()))));
		}
		
		private IEnumerator Send(WWW www)
		{
			while(!www.isDone)
			{
				yield return null;
			}
			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("[EvreNex] Stats event failed: " + www.error);
			}
		}
	}
}
