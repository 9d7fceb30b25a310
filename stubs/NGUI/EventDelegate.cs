// Stand-in for NGUI: EventDelegate, one entry of an event list (UIButton.onClick, UIToggle.onChange,
// UIPopupList.onChange, UITweener.onFinished). It keeps its target script and method name as serialized fields,
// so Instantiate carries it into clones pointing at the clone's own script, and the C# delegate when made from
// code. The method is found by name on the target when there is no delegate (entries wired in a scene or cloned).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;

	[NonSerialized]
	Callback callback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		callback = call;
		MonoBehaviour mb = call.Target as MonoBehaviour;
		if (mb != null)
		{
			target = mb;
			methodName = call.Method.Name;
		}
	}

	// An entry as a scene wires it: a method of a script, found by name when it runs.
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	Callback Resolve()
	{
		if (callback != null) return callback;
		if (target == null || string.IsNullOrEmpty(methodName)) return null;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null && m.ReturnType == typeof(void))
			{
				callback = (Callback)Delegate.CreateDelegate(typeof(Callback), target, m);
				return callback;
			}
		}
		Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
		return null;
	}

	bool Matches(Callback call)
	{
		if (call == null) return false;
		if (callback != null && callback.Equals(call)) return true;
		return !ReferenceEquals(target, null) && ReferenceEquals(target, call.Target) && methodName == call.Method.Name;
	}

	public void Execute()
	{
		Callback call = Resolve();
		if (call != null) call();
	}

	// Runs every entry in order; an entry removed by an earlier one is skipped, an exception is logged and the
	// rest still run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null || !list.Contains(del)) continue;
			try
			{
				del.Execute();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	// Adds the callback unless the list already holds it.
	public static void Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return;
		foreach (EventDelegate del in list)
		{
			if (del != null && del.Matches(callback)) return;
		}
		list.Add(new EventDelegate(callback));
	}

	public static void Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].Matches(callback))
			{
				list.RemoveAt(i);
				return;
			}
		}
	}
}
