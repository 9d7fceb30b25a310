using UnityEngine;
using System.Collections.Generic;


namespace SHH_GAPI{
	public class GC_iStats{

		
		public GC_iStats(){
		}
		
		// Send a istat event with no Values
		public static void sendiStats(string action_name, string action_type){
			sendiStats(action_name,action_type,null,null);
		}

		// Send an istat event with label and a value
		public static void sendiStats(string action_name, string action_type, string label, string value){
			Dictionary<string,object> dic = new Dictionary<string,object>();
			// The pair is sent only when both label and value are given. Otherwise the event goes
			// out with an empty dictionary.
			if (label != null && value != null){
				dic.Add(label,value);
			}
			GAPI.EvreNex.iStats.ActionEvent( action_name, action_type, dic);
		}

	}
}
