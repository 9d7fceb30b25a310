/*
 * A callback type that receives a string-keyed dictionary of values.
 */
using System.Collections.Generic;

namespace GAPI
{
	public delegate void GAPIDataCompleteHandler(Dictionary<string, object> data);
}
