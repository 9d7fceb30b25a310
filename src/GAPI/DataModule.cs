/*
 * Reads and writes labelled data records for the current service through the request queue, split
 * into public and private stores. Init injects the Data JavaScript and starts polling the page for
 * an IDCTA id. GetIDCTAID keeps retrying every half second until the user is signed in and a
 * non-empty id comes back. Public reads use a SHA-1 of that id, the service name and secret, and
 * the label as the record key, so they depend on the poll having finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GAPI
{
    public class DataModule : MonoBehaviour
	{
		private string idctaId = string.Empty;
		
		public DataModule()
		{
		}
		
		public void Init()
		{
			//An id is required to seperate data.
			EvreNex.jsInterface.InjectJS("Data");
			GetIDCTAID();
		}
		
		//Get data from the store
		public void GetData(GAPIDataCompleteHandler successHandler, GAPICompleteHandler errorHandler, string type, string label)
		{
			string requestURI = "data/" + EvreNex.service.name;
			
			// The type check ignores case, and any value other than "public" falls through to the
			// private path.
			if(type.ToLower( ) == "public")
			{
				requestURI += "/fetch/public/";
				// idctaId stays empty until the poll succeeds, and a hash made before then differs
				// from one made after.
				requestURI += Encryption.SHA1Sum(idctaId + EvreNex.service.name + EvreNex.service.secret + label);
			}
			else
			{
				requestURI += "/fetch/private/" + label;
			}
			
			GAPIRequestCompleteCallback completeCallback = delegate(Dictionary<string, object> data){
				
				if(data.ContainsKey("success") && (bool)data["success"])
				{
					Dictionary<string, object> returnData = (Dictionary<string, object>)data["value"];
					// The label is written into the returned dictionary, overwriting any "label"
					// key the stored value already had.
					returnData["label"] = label;
					successHandler(returnData);
				}
				else
				{
					errorHandler();
				}
			};
			
			EvreNexRequest request = new EvreNexRequest(GAPIRequestType.GAPI, requestURI, GAPIRequestMethod.GET, completeCallback, new Dictionary<string, object>());
			EvreNex.requestQueue.MakeRequest(request);
		}
		
		//Set data to the store
		public void SetData(GAPICompleteHandler successHandler, GAPICompleteHandler errorHandler, string type, string label, Dictionary<string, object> data)
		{
			string requestURI = "data/store/" + EvreNex.service.name;
			
			if(type.ToLower( ) == "public")
			{
				requestURI += "/public/";
			} else {
				requestURI += "/private/";
			}
			requestURI += label;
			
			DataEntry requestEntry = new DataEntry(label, data);
			Dictionary<string, object> requestPayload = requestEntry.GetPayload();
			
			GAPIRequestCompleteCallback completeCallback = delegate(Dictionary<string, object> responseData){
				
				if(responseData.ContainsKey("success") && (bool)responseData["success"])
				{
					successHandler();
				}
				else
				{
					errorHandler();
				}
            };
			
			// Writes use the talkback request type, while reads use the plain GAPI type.
			EvreNexRequest request = new EvreNexRequest(GAPIRequestType.GAPI_TALKBACK, requestURI, GAPIRequestMethod.POST, completeCallback, requestPayload);
			EvreNex.requestQueue.MakeRequest(request);
		}
		
		
		//------ IDCTA METHODS
		//Get IDCTAID
		
		//The ID is used as part of the unique identifier for Data to link a device to
		private void GetIDCTAID()
		{
			// Without a signed-in user no JS call is made; the else branch only schedules another
			// check, so polling continues until sign-in.
			if(EvreNex.userDetails != null && EvreNex.userDetails.IsUserSignedIn())
			{
				GAPIJSCompleteHandler completeHandler = delegate(Dictionary<string, object> data) {
					
					if(data != null && data.ContainsKey("response"))
					{
						idctaId = data["response"].ToString();
					}
					
					// Retries half a second later through Invoke. Invoke looks the method up by
					// its name string, so renaming GetIDCTAID silently stops the retries.
					if(idctaId == null || idctaId == string.Empty)
					{
						//Try again
						this.Invoke("GetIDCTAID", 0.5f);
					}
				};
				
				EvreNex.jsInterface.MakeJSCall("gapiGetIdFromIDCTA", completeHandler);
			}
			else
			{
				//Try again in half a second
				this.Invoke("GetIDCTAID", 0.5f);
			}
		}
	}
}
