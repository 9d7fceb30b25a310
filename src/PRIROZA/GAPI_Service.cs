/*
 * Base for services that subclasses set up offline, online and through a first upload; every
 * status assignment, even to an unchanged value, logs the calling stack and then the new status
 * name.
 */
using UnityEngine;

namespace PRIROZA
{
	public abstract class GAPI_Service
	{
		public string serviceName;
		GAPI_status _status;

		public abstract void offlineInitialisation();
		public abstract void onlineInitialisation();
		public abstract void firstUpload();

		public GAPI_status status {
			get {
				return _status;
			}
			set {
				_status = value;
				GAPI_Center.DebugLog("Stack : " + StackTraceUtility.ExtractStackTrace());
				GAPI_Center.DebugLog("[" + serviceName + "] Status changed to : " + GAPIStatusToString());
			}
		}

		public string GAPIStatusToString()
		{
			switch (status) {
			case GAPI_status.offline      : return "offline";
			case GAPI_status.connected    : return "connected";
			case GAPI_status.connecting   : return "connecting";
			case GAPI_status.firstUpload    : return "first upload";
			// Any status not listed above, including an undefined cast value, reads as unknown.
			default : return "unknown";
			}
		}
	}
}
