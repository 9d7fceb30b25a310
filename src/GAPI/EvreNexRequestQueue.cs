/*
 * A single coroutine drains the queue and hands each answer, decoded from JSON, to its request's
 * callback. MakeRequest starts that coroutine only while the sending flag is down; the loop also
 * takes requests added while it waits, and lowers the flag only once the queue is empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GAPI
{
	public class EvreNexRequestQueue : MonoBehaviour
	{
		private Queue<EvreNexRequest> queue = new Queue<EvreNexRequest>();
		private bool sending = false;
		
		public EvreNexRequestQueue()
		{
		}
		
		//Requests are sent one at a time, in the order they were made
		public void MakeRequest(EvreNexRequest request)
		{
			queue.Enqueue(request);
			if(!sending)
			{
				sending = true;
				StartCoroutine(SendRequests());
			}
		}
		
		private IEnumerator SendRequests()
		{
			while(queue.Count > 0)
			{
				EvreNexRequest request = queue.Dequeue();
				Dictionary<string, object> data = null;
				
				// Without an environment nothing is sent; the request waits one frame and its
				// callback gets the failure answer.
				if(EvreNex.environment == null)
				{
					Debug.Log("[EvreNex] No environment set for " + request.uri);
					yield return null;
				}
				else
				{
					WWW www = CreateWWW(request);
					while(!www.isDone)
					{
						yield return null;
					}
					
					if(string.IsNullOrEmpty(www.error))
					{
						// A body that is not a JSON object gives null here, so it also ends as
						// success false.
						data = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
					}
					else
					{
						Debug.Log("[EvreNex] " + request.method + " " + request.uri + " failed: " + www.error);
					}
				}
				
				//Callers only read "success", so every failure answers success false
				if(data == null)
				{
					data = new Dictionary<string, object>{ {"success", false} };
				}
				
				if(request.callback != null)
				{
					// A throwing callback is logged and the loop goes on, so later requests are
					// still sent and sending is lowered.
					try
					{
						request.callback(data);
					}
					catch(Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
			sending = false;
		}
		
		private WWW CreateWWW(EvreNexRequest request)
		{
			string url = (request.type == GAPIRequestType.GAPI_TALKBACK ? EvreNex.environment.GetTalkbackUrl() : EvreNex.environment.GetSecureBaseUrl()) + request.uri;
			
			if(request.method == GAPIRequestMethod.POST)
			{
				WWWForm form = new WWWForm();
				foreach(KeyValuePair<string, object> field in request.payload)
				{
					form.AddField(field.Key, field.Value == null ? string.Empty : field.Value.ToString());
				}
				return new WWW(url, form);
			}
			
			List<string> query = new List<string>();
			foreach(KeyValuePair<string, object> field in request.payload)
			{
				// Keys and values are percent-escaped: {a: "x y"} gives ?a=x%20y, and an empty
				// payload adds no question mark.
				query.Add(Uri.EscapeDataString(field.Key) + "=" + Uri.EscapeDataString(field.Value == null ? string.Empty : field.Value.ToString()));
			}
			if(query.Count > 0)
			{
				url += "?" + string.Join("&", query.ToArray());
			}
			return new WWW(url);
		}
	}
}
