// Stand-in for the Unity engine: the player loop. It keeps the scene's objects, calls the scripts' messages
// in Unity's order (Awake/OnEnable on activation, Start before the first Update, FixedUpdate, Update,
// coroutines, LateUpdate, OnGUI, end of frame), destroys objects at the end of the frame and loads scenes
// from builders the host registers. A test or the player program drives it frame by frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		// Simulated seconds per frame.
		public static float frameDeltaTime = 1f / 60f;

		// Every line logged through Debug, and the errors and exceptions among them.
		public static readonly List<string> Logs = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		// URLs the code opened (Application.OpenURL) and the levels it asked for (Application.LoadLevel*), by name.
		public static readonly List<string> OpenedURLs = new List<string>();
		public static readonly List<string> LevelRequests = new List<string>();
		// Echoes Debug output to the console.
		public static bool echoLog = Environment.GetEnvironmentVariable("UNITY_LOG_ECHO") != "0";

		// Called by Reset, so the stand-ins of other libraries can drop their static state.
		public static event Action OnReset;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenesByIndex = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static int loading;

		class LevelLoad
		{
			public int index;
			public bool additive;
			public AsyncOperation operation;
		}

		static readonly List<LevelLoad> pendingLoads = new List<LevelLoad>();

		internal static int loadedLevel;
		internal static string loadedLevelName = "";

		// Clears everything: objects, time, scenes, resources, PlayerPrefs (in memory), input and logs.
		public static void Reset()
		{
			Restart();
			scenesByIndex.Clear();
			resources.Clear();
			PlayerPrefs.Clear();
			Logs.Clear();
			Errors.Clear();
			OpenedURLs.Clear();
			LevelRequests.Clear();
			Action reset = OnReset;
			if (reset != null) reset();
		}

		// Like quitting and starting the application again: objects, time, input and pending work go, while
		// registered scenes and resources and the saved PlayerPrefs stay.
		public static void Restart()
		{
			foreach (GameObject go in objects.ToArray())
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			pendingStart.Clear();
			pendingDestroy.Clear();
			pendingLoads.Clear();
			Coroutines.all.Clear();
			Invokes.Clear();
			loading = 0;
			loadedLevel = 0;
			loadedLevelName = "";
			Time.Reset();
			Input.ResetInput();
			EngineSystems.Reset();
		}

		public static void RegisterScene(int index, string name, Action build)
		{
			scenesByIndex[index] = new KeyValuePair<string, Action>(name, build);
		}

		// An asset that Resources.Load(path) answers (a prefab made with GameObject.CreatePrefab, a TextAsset...).
		public static void RegisterResource(string path, Object asset)
		{
			resources[path] = asset;
		}

		internal static Object FindResource(string path)
		{
			Object o;
			return resources.TryGetValue(path, out o) ? o : null;
		}

		// Builds objects the way a scene holds them: Awake and OnEnable run once the whole build is done, so the
		// builder can set inspector fields first.
		public static void Build(Action build)
		{
			loading++;
			try
			{
				build();
			}
			finally
			{
				EndLoading();
			}
		}

		// Loads a registered scene now (as the first scene of a run).
		public static void LoadScene(int index)
		{
			DoLoad(new LevelLoad { index = index });
		}

		public static void LoadScene(string name)
		{
			LoadScene(SceneIndex(name));
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Run(float seconds)
		{
			Step(Mathf.Max(1, Mathf.CeilToInt(seconds / frameDeltaTime - 0.001f)));
		}

		// Runs frames until the condition holds; false when maxSeconds of simulated real time pass first.
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
		{
			float end = Time.realTime + maxSeconds;
			while (!condition())
			{
				if (Time.realTime >= end) return false;
				Frame();
			}
			return true;
		}

		public static void Quit()
		{
			SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", paused, true);
		}

		static void SendToAll(string message, object value = null, bool hasValue = false)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.awoken) Messages.Message(mb, message, value, hasValue);
			}
		}

		static void Frame()
		{
			Time.frames++;
			Time.frameDelta = frameDeltaTime;
			Time.realTime += frameDeltaTime;
			Time.currentTime += frameDeltaTime * Time.timeScale;
			Input.BeginFrame();
			EngineSystems.FrameBegin();
			RunStarts();
			while (Time.currentFixedTime + Time.fixedDeltaTime <= Time.currentTime && Time.timeScale > 0f)
			{
				Time.currentFixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					RunStarts();
					CallAll("FixedUpdate");
					EngineSystems.FixedStep();
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
			RunStarts();
			CallAll("Update");
			Invokes.Run();
			Coroutines.Resume(Coroutine.Wait.Frame);
			EngineSystems.FrameStep();
			RunStarts();
			CallAll("LateUpdate");
			CallAll("OnGUI");
			Input.EndGUI();
			Coroutines.Resume(Coroutine.Wait.EndOfFrame);
			// Objects destroyed during the frame are removed only here, after LateUpdate, OnGUI
			// and the end-of-frame coroutines, so they stay findable for the rest of the frame;
			// Unity removes them once the Update loop is done, before rendering.
			ProcessDestroys();
			ProcessLoads();
			PlayerPrefs.Flush();
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				MonoBehaviour[] batch = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.started || mb.destroyed || !mb.enabledFlag || !mb.gameObject.activeInHierarchy) continue;
					mb.started = true;
					Messages.Message(mb, "Start");
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started || mb.destroyed || !mb.enabledFlag) continue;
				if (!Messages.Has(mb.GetType(), message)) continue;
				if (!mb.gameObject.activeInHierarchy) continue;
				Messages.Message(mb, message);
			}
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void MakeAsset(GameObject go)
		{
			go.isPrefabAsset = true;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.InScene) yield return go;
			}
		}

		// The scene's objects and components of the type; on inactive objects too when asked.
		internal static IEnumerable<Object> LiveObjectsOfType(Type type, bool includeInactive = false)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go))
				{
					yield return go;
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) behaviours.Add(mb);
			EngineSystems.Added(c);
			GameObject go = c.gameObject;
			if (loading > 0 || !go.InScene || !go.activeInHierarchy) return;
			if (mb != null) Wake(mb);
			else EngineSystems.Activated(c);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Message(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.onEnableCalled = true;
				Messages.Message(mb, "OnEnable");
				if (!mb.started) pendingStart.Add(mb);
			}
		}

		// Runs Awake/OnEnable for a subtree that is now active (idempotent for parts already awake).
		static void Activate(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) Wake(mb);
				else EngineSystems.Activated(c);
				if (!go.activeInHierarchy) return;
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (!child.destroyed) Activate(child.gameObject);
			}
		}

		// Runs OnDisable for a subtree that is no longer active and stops its coroutines.
		static void Deactivate(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) Disable(mb);
				else EngineSystems.Deactivated(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (!child.destroyed && child.gameObject.activeSelfFlag) Deactivate(child.gameObject);
			}
		}

		// Stops a script's coroutines and sends OnDisable if it had OnEnable.
		static void Disable(MonoBehaviour mb)
		{
			Coroutines.StopAll(mb);
			if (mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				Messages.Message(mb, "OnDisable");
			}
		}

		internal static void ChangeActive(GameObject go, bool value)
		{
			bool was = go.activeInHierarchy;
			go.activeSelfFlag = value;
			if (loading > 0 || !go.InScene || was == go.activeInHierarchy) return;
			if (value) Activate(go);
			else
			{
				go.activeSelfFlag = true;
				Deactivate(go);
				go.activeSelfFlag = false;
			}
		}

		internal static void ParentChanged(GameObject go, bool wasActive, bool wasAsset)
		{
			if (loading > 0) return;
			bool isActive = go.activeInHierarchy && go.InScene;
			wasActive = wasActive && !wasAsset;
			if (isActive && !wasActive) Activate(go);
			else if (!isActive && wasActive && !go.destroyed) Deactivate(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			GameObject go = b.gameObject;
			if (go == null || !go.InScene || !go.activeInHierarchy) return;
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null)
			{
				if (b.enabledFlag) EngineSystems.Activated(b);
				else EngineSystems.Deactivated(b);
				return;
			}
			if (!mb.awoken) return;
			if (mb.enabledFlag && !mb.onEnableCalled)
			{
				mb.onEnableCalled = true;
				Messages.Message(mb, "OnEnable");
				if (!mb.started) pendingStart.Add(mb);
			}
			else if (!mb.enabledFlag && mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				Messages.Message(mb, "OnDisable");
			}
		}

		internal static void BeginLoading()
		{
			loading++;
		}

		internal static void EndLoading()
		{
			if (--loading > 0) return;
			foreach (GameObject go in SceneObjects())
			{
				if (go.transform.parentTransform == null) Activate(go);
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> entry in pendingDestroy.ToArray())
			{
				if (entry.Value > Time.currentTime) continue;
				pendingDestroy.Remove(entry);
				if (!entry.Key.destroyed) DestroyNow(entry.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				if (go.activeInHierarchy && go.InScene) Deactivate(go);
				DestroyTree(go);
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
			}
			else if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					if (mb.awoken) Messages.Message(mb, "OnDestroy");
					behaviours.Remove(mb);
					Invokes.Cancel(mb, null);
				}
				else EngineSystems.Deactivated(c);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				EngineSystems.Removed(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && !mb.destroyed) Messages.Message(mb, "OnDestroy");
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Coroutines.StopAll(mb);
					behaviours.Remove(mb);
					Invokes.Cancel(mb, null);
				}
				c.destroyed = true;
				EngineSystems.Removed(c);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenesByIndex)
			{
				if (s.Value.Key == name) return s.Key;
			}
			return -1;
		}

		internal static string SceneName(int index)
		{
			KeyValuePair<string, Action> s;
			return scenesByIndex.TryGetValue(index, out s) ? s.Key : null;
		}

		internal static bool HasScene(int index)
		{
			return scenesByIndex.ContainsKey(index);
		}

		internal static AsyncOperation RequestLoad(int index, string requestedName, bool additive, bool async)
		{
			LevelRequests.Add(requestedName ?? SceneName(index) ?? index.ToString());
			if (!HasScene(index))
			{
				Debug.LogError("Level '" + (requestedName ?? "") + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation { failed = true };
			}
			LevelLoad load = new LevelLoad { index = index, additive = additive, operation = new AsyncOperation() };
			if (!async) load.operation.progressValue = 0.9f;
			pendingLoads.Add(load);
			return load.operation;
		}

		static void ProcessLoads()
		{
			foreach (LevelLoad load in pendingLoads.ToArray())
			{
				AsyncOperation op = load.operation;
				if (op.progressValue < 0.9f)
				{
					op.progressValue = Mathf.Min(0.9f, op.progressValue + 0.3f);
					continue;
				}
				if (!op.allowSceneActivation) continue;
				pendingLoads.Remove(load);
				DoLoad(load);
				op.progressValue = 1f;
				op.isDoneFlag = true;
			}
		}

		static void DoLoad(LevelLoad load)
		{
			KeyValuePair<string, Action> scene;
			if (!scenesByIndex.TryGetValue(load.index, out scene))
			{
				Debug.LogError("Level " + load.index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!load.additive)
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (go.destroyed || !go.InScene || go.transform.parentTransform != null || go.keepOnLoad) continue;
					DestroyNow(go);
				}
				pendingDestroy.RemoveAll(e => e.Key.destroyed);
				loadedLevel = load.index;
				loadedLevelName = scene.Key;
				Time.levelLoadTime = Time.currentTime;
			}
			Build(scene.Value);
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.awoken) Messages.Message(mb, "OnLevelWasLoaded", load.index, true);
			}
		}
	}
}
