using UnityEngine;
using System.Collections.Generic;

namespace GAPI
{
	//Bridge to the page's JavaScript modules. No page hosts the game here, so the calls are answered in
	//place: gapiGetIdFromIDCTA (from the "Data" module) gives the signed-in user's id.
	public class JSInterface : MonoBehaviour
	{
		private List<string> modules = new List<string>();
		
		public JSInterface()
		{
		}
		
		public void Init()
		{
			modules.Clear();
		}
		
		public void InjectJS(string module)
		{
			if(!modules.Contains(module))
			{
				modules.Add(module);
			}
		}
		
		public void MakeJSCall(string function, GAPIJSCompleteHandler handler)
		{
			if(function == "gapiGetIdFromIDCTA" && modules.Contains("Data") && EvreNex.userDetails != null)
			{
				handler(new Dictionary<string, object>{ {"response", EvreNex.userDetails.GetUserId()} });
			}
			else
			{
				handler(null);
			}
		}
	}
}
