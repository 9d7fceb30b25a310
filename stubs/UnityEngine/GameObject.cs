// Stand-in for the Unity engine: GameObject, a named, tagged, layered holder of components in the transform
// hierarchy. Activating it runs Awake/OnEnable of its behaviours; finds skip inactive objects as Unity 4 does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		internal bool isPrefabAsset;
		Transform transformComponent;
		string tagName = "Untagged";

		/// <summary>
		/// Any int is kept as the layer here, unlike Unity, which rejects a layer outside 0 to 31
		/// with an error.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Host.Register(this);
			transformComponent = (Transform)AttachComponent(typeof(Transform));
		}

		// Makes an object that is an asset (a prefab): it is not in the scene, gets no callbacks and is found by
		// no Find, but Instantiate clones it into the scene. Children parented to it become part of the asset.
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			Host.MakeAsset(go);
			return go;
		}

		public Transform transform
		{
			get { return transformComponent; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return tagName; }
			// Any string is stored as the tag here, unlike Unity, which throws when the tag is not
			// defined in the project's tag list.
			set { tagName = value ?? "Untagged"; }
		}

		public bool CompareTag(string tag)
		{
			return tagName == tag;
		}

		public bool activeSelf
		{
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transformComponent; t != null; t = t.parentTransform)
				{
					if (!t.gameObject.activeSelfFlag) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			Host.ChangeActive(this, value);
		}

		internal bool InScene
		{
			get { return !destroyed && !transformComponent.root.gameObject.isPrefabAsset; }
		}

		internal Component AttachComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transformComponent;
			Component c = AttachComponent(componentType);
			Host.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal IEnumerable<Component> LiveComponents()
		{
			for (int i = 0; i < components.Count; i++)
			{
				if (!components[i].destroyed) yield return components[i];
			}
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in LiveComponents())
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in LiveComponents())
			{
				if (c is T) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		// Self first, then children depth first; inactive objects are skipped unless asked for.
		internal void CollectInChildren(Type type, bool includeInactive, List<Component> found, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in LiveComponents())
			{
				if (type.IsInstanceOfType(c))
				{
					found.Add(c);
					if (firstOnly) return;
				}
			}
			foreach (Transform child in transformComponent.children.ToArray())
			{
				if (child.destroyed) continue;
				child.gameObject.CollectInChildren(type, includeInactive, found, firstOnly);
				if (firstOnly && found.Count > 0) return;
			}
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, false, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			Component c = GetComponentInChildren(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, found, false);
			return found.ConvertAll(c => (T)(object)c).ToArray();
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformComponent; t != null; t = t.parentTransform)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			Component c = GetComponentInParent(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Messages.Send(this, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Host.SceneObjects())
				{
					if (go.transform.parent != null || go.name != rootName || !go.activeInHierarchy) continue;
					if (slash < 0) return go;
					Transform t = go.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Host.SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, unlike Unity, which throws for such a tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Host.SceneObjects())
			{
				if (go.tagName == tag && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Host.SceneObjects())
			{
				if (go.tagName == tag && go.activeInHierarchy) found.Add(go);
			}
			return found.ToArray();
		}

		// Unity 4 shortcut properties.
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
