// Stand-in for the Unity engine: calls a script's methods by name as Unity does for its messages, SendMessage
// and Invoke (private and inherited methods included; a method returning IEnumerator starts a coroutine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Methods of that name declared by the script's classes, most derived first (engine classes excluded).
		internal static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (cache.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
					if (list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) continue;
					list.Add(m);
				}
			}
			found = list.ToArray();
			cache[(type, name)] = found;
			return found;
		}

		internal static bool Has(Type type, string name)
		{
			return Methods(type, name).Length > 0;
		}

		static MethodInfo Pick(MethodInfo[] methods, object value, bool hasValue)
		{
			MethodInfo noArgs = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (noArgs == null) noArgs = m;
					continue;
				}
				if (!hasValue) continue;
				Type p = ps[0].ParameterType;
				if (value == null ? !p.IsValueType : p.IsInstanceOfType(value)) return m;
			}
			if (noArgs != null) return noArgs;
			foreach (MethodInfo m in methods)
			{
				if (m.GetParameters().Length == 1 && !hasValue) return m;
			}
			return null;
		}

		// Calls the method on one script; returns its result. Exceptions are logged, as Unity does.
		internal static object CallByName(MonoBehaviour target, string name, object value, bool hasValue)
		{
			bool found;
			return Call(target, name, value, hasValue, out found);
		}

		internal static object Call(MonoBehaviour target, string name, object value, bool hasValue, out bool found)
		{
			MethodInfo m = Pick(Methods(target.GetType(), name), value, hasValue);
			found = m != null;
			if (m == null) return null;
			object[] args;
			if (m.GetParameters().Length == 0) args = new object[0];
			else
			{
				Type p = m.GetParameters()[0].ParameterType;
				args = new object[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// A Unity message: a returned IEnumerator runs as a coroutine.
		internal static void Message(MonoBehaviour target, string name, object value = null, bool hasValue = false)
		{
			bool found;
			object result = Call(target, name, value, hasValue, out found);
			if (result is IEnumerator && target.gameObject.activeInHierarchy) Coroutines.Start(target, (IEnumerator)result, null);
		}

		internal static bool Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				bool found;
				object result = Call(mb, name, value, true, out found);
				if (result is IEnumerator && go.activeInHierarchy) Coroutines.Start(mb, (IEnumerator)result, null);
				received |= found;
			}
			if (!received && options == SendMessageOptions.RequireReceiver) NoReceiver(go, name);
			return received;
		}

		internal static void NoReceiver(GameObject go, string name)
		{
			Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
		}
	}
}
