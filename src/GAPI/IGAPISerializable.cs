/*
 * Turns an object into a string-keyed dictionary of values and loads it back from one.
 */
using System;
using System.Collections.Generic;

namespace GAPI
{
	public interface IGAPISerializable
	{
		Dictionary<String, object> ConvertToDictionary();
		void LoadFromDictionary(Dictionary<String, object> data);
	}
}
