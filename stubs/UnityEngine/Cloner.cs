// Stand-in for the Unity engine: Instantiate. It clones a hierarchy with its components and copies what Unity
// serializes (public and [SerializeField] fields of serializable types; engine components whole), re-pointing
// references inside the clone to the clone's own objects. Awake/OnEnable run once the clone is complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Instantiate first builds the whole copied tree in CloneTree, filling one map from each
	/// source object and component to its copy, and only then copies component fields through
	/// CopyFields and CloneValue, so a field can be pointed at any copy wherever it sits in the
	/// tree; references to objects outside the tree keep the original. Awake and OnEnable wait
	/// until Host.EndLoading.
	/// </summary>
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null) return CloneAsset(original);
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone;
			Host.BeginLoading();
			try
			{
				clone = CloneTree(source, map);
				clone.name = source.name + "(Clone)";
				clone.transform.localPosition = position ?? source.transform.position;
				clone.transform.localRotation = rotation ?? source.transform.rotation;
				clone.transform.localScale = source.transform.localScale;
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				{
					Component from = pair.Key as Component;
					if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				}
			}
			finally
			{
				Host.EndLoading();
			}
			return original is GameObject ? clone : (Object)map[original];
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfFlag = source.activeSelfFlag;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c.destroyed || c is Transform) continue;
				Component cc = copy.AttachComponent(c.GetType());
				map[c] = cc;
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)cc).enabledFlag = b.enabledFlag;
				Host.ComponentAdded(cc);
			}
			foreach (Transform child in source.transform.children)
			{
				if (child.destroyed) continue;
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static bool StopsCopy(Type t)
		{
			return t == null || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); !StopsCopy(t) && t != typeof(object); t = t.BaseType)
			{
				bool whole = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!whole && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType))) continue;
					if (whole && f.IsInitOnly) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Assembly == engine) return true;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			Type t = value.GetType();
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
			if (typeof(Delegate).IsAssignableFrom(t)) return value;
			if (t.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(CloneValue(source.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(CloneValue(item, map));
				return list;
			}
			if (!Serializable(t)) return value;
			object clone;
			// One copy is kept per source instance, so fields that share one [Serializable] class
			// instance still share one copy in the clone. Unity serializes such classes inline by
			// value, so its clone gets a separate copy for each field.
			if (map.TryGetValue(value, out clone)) return clone;
			clone = t.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			map[value] = clone;
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
