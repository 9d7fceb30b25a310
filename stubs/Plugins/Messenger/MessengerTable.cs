// Stand-in for the "Advanced C# Messenger" event bus: the one listener table shared by Messenger,
// Messenger<T> and Messenger<T,U>, message name -> multicast delegate. It lives for the whole run (no
// clean-up on level load; the engine stand-in's Host.Reset, a new run, empties it). A message keeps the signature of its first listener; a listener or broadcast
// with another signature throws.
using System;
using System.Collections.Generic;

internal static class MessengerTable
{
	private static readonly Dictionary<string, Delegate> s_Listeners = new Dictionary<string, Delegate>();

	static MessengerTable()
	{
		UnityEngine.Host.OnReset += s_Listeners.Clear;
	}

	public static void Add(string eventType, Delegate listener)
	{
		Delegate current;
		if (s_Listeners.TryGetValue(eventType, out current) && current.GetType() != listener.GetType())
		{
			throw new InvalidOperationException(string.Format("Messenger: message \"{0}\" has {1} listeners; cannot add a {2}.",
				eventType, current.GetType().Name, listener.GetType().Name));
		}
		s_Listeners[eventType] = Delegate.Combine(current, listener);
	}

	// Removing a listener that is not there does nothing.
	public static void Remove(string eventType, Delegate listener)
	{
		Delegate current;
		if (!s_Listeners.TryGetValue(eventType, out current) || current.GetType() != listener.GetType())
			return;
		Delegate rest = Delegate.Remove(current, listener);
		if (rest == null)
			s_Listeners.Remove(eventType);
		else
			s_Listeners[eventType] = rest;
	}

	// The listeners as they are now. A delegate does not change, so listeners added or removed while a
	// broadcast runs leave that broadcast alone. Null when nobody listens.
	public static T Get<T>(string eventType) where T : class
	{
		Delegate current;
		if (!s_Listeners.TryGetValue(eventType, out current))
			return null;
		T listeners = current as T;
		if (listeners == null)
		{
			throw new InvalidOperationException(string.Format("Messenger: message \"{0}\" has {1} listeners; cannot broadcast it as a {2}.",
				eventType, current.GetType().Name, typeof(T).Name));
		}
		return listeners;
	}
}
