/*
 * Wraps a label and a data dictionary for a store request. GetPayload serializes the dictionary to
 * a JSON string under "value", and Validate rejects a null or empty label or a null dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GAPI
{
	public class DataEntry
	{
		
		public string label;
		public Dictionary<string, object> data;
		
		public DataEntry( string label, Dictionary<string, object> data )
		{
			this.label = label;
			this.data = data;
		}
		
		public Dictionary<string, object> GetPayload()
		{	
			Dictionary<string, object> payload = new Dictionary<string, object>{
				{"value", MiniJSON.Json.Serialize( data )}
			};
			return payload;
		}
		
		public bool Validate()
		{
			if( label == null || label == string.Empty )
			{
				return false;
			}
			if( data == null )
			{
				return false;
			}
			return true;
		}
	}
}
