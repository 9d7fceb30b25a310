/*
 * Lists six named environments as plain enum values, with no URLs.
 */
namespace GAPI
{
	public enum GAPIEnvironmentType
	{
		EXTDEV,
		INTEGRATION,
		LIVE,
		SANDBOX,
		STAGING,
		TEST
	}
}
