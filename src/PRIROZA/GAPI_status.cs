/*
 * Five states stored as the integers 0 to 4, kUntested being 0.
 */
namespace PRIROZA
{
	public enum GAPI_status
	{
		kUntested = 0,
		offline,
		connecting,
		connected,
		firstUpload
	}
}
