// Stand-in for the "Advanced C# Messenger" event bus: static AddListener / RemoveListener / Broadcast by
// message name, with no argument, one or two. Broadcast calls the listeners synchronously in the order
// they were added; a message nobody listens to is dropped in either MessengerMode.
public static class Messenger
{
	public static void AddListener(string eventType, Callback handler)
	{
		MessengerTable.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		MessengerTable.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType)
	{
		Broadcast(eventType, MessengerMode.REQUIRE_LISTENER);
	}

	public static void Broadcast(string eventType, MessengerMode mode)
	{
		Callback callback = MessengerTable.Get<Callback>(eventType);
		if (callback != null)
			callback();
	}
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, Callback<T> handler)
	{
		MessengerTable.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T> handler)
	{
		MessengerTable.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1)
	{
		Broadcast(eventType, arg1, MessengerMode.REQUIRE_LISTENER);
	}

	public static void Broadcast(string eventType, T arg1, MessengerMode mode)
	{
		Callback<T> callback = MessengerTable.Get<Callback<T>>(eventType);
		if (callback != null)
			callback(arg1);
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Callback<T, U> handler)
	{
		MessengerTable.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U> handler)
	{
		MessengerTable.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
	{
		Callback<T, U> callback = MessengerTable.Get<Callback<T, U>>(eventType);
		if (callback != null)
			callback(arg1, arg2);
	}
}
