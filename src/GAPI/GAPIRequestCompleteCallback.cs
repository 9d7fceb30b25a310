/*
 * EvreNexRequestQueue always passes a dictionary here, at least {success: false}, never null.
 */
using System.Collections.Generic;

namespace GAPI
{
	public delegate void GAPIRequestCompleteCallback(Dictionary<string, object> data);
}
