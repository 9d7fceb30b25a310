/*
 * The queue sends POST payloads as form fields, GET payloads as a query string.
 */
namespace GAPI
{
	public enum GAPIRequestMethod
	{
		GET,
		POST
	}
}
