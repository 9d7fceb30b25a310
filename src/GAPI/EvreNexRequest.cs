/*
 * Carries one call for EvreNexRequestQueue: type picks the base URL, method picks form fields or
 * query string, and payload is enumerated there, so it must not be null.
 */
using System.Collections.Generic;

namespace GAPI
{
	public class EvreNexRequest
	{
		public GAPIRequestType type;
		public string uri;
		public GAPIRequestMethod method;
		public GAPIRequestCompleteCallback callback;
		public Dictionary<string, object> payload;
		
		public EvreNexRequest( GAPIRequestType type, string uri, GAPIRequestMethod method, GAPIRequestCompleteCallback callback, Dictionary<string, object> payload )
		{
			this.type = type;
			this.uri = uri;
			this.method = method;
			this.callback = callback;
			this.payload = payload;
		}
	}
}
