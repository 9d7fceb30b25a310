/*
 * GAPI_TALKBACK requests go to the talkback URL, GAPI ones to the secure base URL.
 */
namespace GAPI
{
	public enum GAPIRequestType
	{
		GAPI,
		GAPI_TALKBACK
	}
}
