// Stand-in for the Unity engine: Component (a part of a GameObject) and Behaviour (a component that can be
// enabled and disabled), with the GetComponent family and the Unity 4 shortcut properties.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public GameObject gameObject
		{
			get { return gameObjectRef; }
		}

		public Transform transform
		{
			get { return gameObjectRef.transform; }
		}

		public override string name
		{
			get { return gameObjectRef.name; }
			set { gameObjectRef.name = value; }
		}

		public string tag
		{
			get { return gameObjectRef.tag; }
			set { gameObjectRef.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return gameObjectRef.CompareTag(tag);
		}

		// Not destroyed, in the scene and active with its parents: what the engine's systems act on.
		internal bool Simulated
		{
			get { return !destroyed && gameObjectRef.InScene && gameObjectRef.activeInHierarchy; }
		}

		// The T on this object or the nearest parent that has one (active or not); with outermost, the one
		// highest up.
		internal T FindInParents<T>(bool outermost) where T : Component
		{
			T found = null;
			for (Transform t = transform; t != null; t = t.parentTransform)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c == null) continue;
				found = c;
				if (!outermost) break;
			}
			return found;
		}

		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObjectRef.SendMessage(methodName, value, options);
		}

		// Unity 4 shortcut properties.
		public Rigidbody2D rigidbody2D { get { return gameObjectRef.rigidbody2D; } }
		public Collider collider { get { return gameObjectRef.collider; } }
		public Collider2D collider2D { get { return gameObjectRef.collider2D; } }
		public Renderer renderer { get { return gameObjectRef.renderer; } }
		public AudioSource audio { get { return gameObjectRef.audio; } }
		public Camera camera { get { return gameObjectRef.camera; } }
		public ParticleSystem particleSystem { get { return gameObjectRef.particleSystem; } }
		public GUIText guiText { get { return gameObjectRef.guiText; } }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Host.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy; }
		}
	}
}
