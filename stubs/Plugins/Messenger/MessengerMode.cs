// Stand-in for the "Advanced C# Messenger" event bus: the broadcast modes. Here a broadcast nobody listens
// to is quietly dropped in either mode.
public enum MessengerMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}
