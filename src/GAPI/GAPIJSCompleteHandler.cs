using System.Collections.Generic;

namespace GAPI
{
	//data is null when the call has no answer
	public delegate void GAPIJSCompleteHandler(Dictionary<string, object> data);
}
