/*
 * A callback type that takes no arguments and returns nothing.
 */
namespace GAPI
{
	public delegate void GAPICompleteHandler();
}
