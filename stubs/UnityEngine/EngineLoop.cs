// Stand-in-only frame driver for the host and tests: plays the Unity player's loop (lifecycle, frames, keys, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static readonly List<string> levelOrder = new List<string>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static string pendingLevel;

		public static int FrameCount { get; private set; }

		// Registers the builder that makes a level's objects when Application.LoadLevel(name) takes effect.
		public static void RegisterLevel(string name, Action build)
		{
			if (!levels.ContainsKey(name)) levelOrder.Add(name);
			levels[name] = build;
		}

		// Registers an asset that Resources.Load(path) returns; a GameObject becomes a prefab: out of the scene, active for its clones.
		public static void RegisterAsset(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject)
			{
				foreach (GameObject go in ((GameObject)asset).Hierarchy()) objects.Remove(go);
				((GameObject)asset).selfActive = true;
			}
		}

		public static void PressKey(KeyCode key)
		{
			Input.pressed.Add(key);
		}

		public static void ReleaseKey(KeyCode key)
		{
			Input.released.Add(key);
		}

		public static void Run(int frames, float deltaTime)
		{
			for (int i = 0; i < frames; i++) Step(deltaTime);
		}

		// Steps one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, then a pending level load.
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			FrameCount++;
			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour b in live)
			{
				if (!b.started && b.live)
				{
					b.started = true;
					object result = Call(b, "Start", null);
					if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
				}
			}
			foreach (MonoBehaviour b in live) if (b.live) Call(b, "FixedUpdate", null);
			foreach (MonoBehaviour b in live) if (b.live) Call(b, "Update", null);
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				foreach (Coroutine c in b.coroutines.ToArray())
				{
					if (!b.gameObject.activeInHierarchy) break;
					// One started or stepped this frame goes on next frame, unless it waits for this frame's end.
					if (c.frame == FrameCount && !c.endOfFrame) continue;
					c.Advance(deltaTime);
				}
				b.coroutines.RemoveAll(c => c.finished);
			}
			foreach (MonoBehaviour b in live) if (b.live) Call(b, "LateUpdate", null);
			Input.pressed.Clear();
			Input.released.Clear();
			while (pendingLevel != null) LoadPendingLevel();
		}

		static void LoadPendingLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) Object.Destroy(go);
			}
			Application.loadedLevelName = name;
			Application.loadedLevel = levelOrder.IndexOf(name);
			Action build;
			if (levels.TryGetValue(name, out build)) build();
			// Like Unity's messages, it reaches disabled scripts on active objects too.
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Call(c, "OnLevelWasLoaded", Application.loadedLevel);
			}
		}

		// Sends OnApplicationPause(pause) to every live script.
		public static void Pause(bool pause)
		{
			foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "OnApplicationPause", pause);
		}

		// Empties the scene and the engine's state.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) Object.Destroy(go);
			objects.Clear();
			levels.Clear();
			levelOrder.Clear();
			assets.Clear();
			pendingLevel = null;
			Input.pressed.Clear();
			Input.released.Clear();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Application.Reset();
			PlayerPrefs.DeleteAll();
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.live) list.Add(b);
				}
			}
			return list;
		}

		// Brings each script of the object and its children in line with its activity: Awake, OnEnable, OnDisable.
		internal static void Sync(GameObject root)
		{
			foreach (GameObject go in root.Hierarchy())
			{
				bool active = go.activeInHierarchy && !go.destroyed;
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || c.destroyed) continue;
					if (active && !b.awoken)
					{
						b.awoken = true;
						Call(b, "Awake", null);
					}
					bool shouldLive = active && b.enabled && !c.destroyed;
					if (shouldLive && !b.live)
					{
						b.live = true;
						Call(b, "OnEnable", null);
					}
					else if (!shouldLive && b.live)
					{
						b.live = false;
						Call(b, "OnDisable", null);
					}
					if (!active && b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
				}
			}
		}

		// Calls the named method on a script, whatever its visibility, the way Unity's messages do.
		internal static object Call(object target, string methodName, object arg)
		{
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) return Invoke(m, target, new object[0]);
					if (ps.Length != 1) continue;
					if (arg == null && ps[0].ParameterType.IsValueType) return Invoke(m, target, new object[] { Activator.CreateInstance(ps[0].ParameterType) });
					if (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)) return Invoke(m, target, new object[] { arg });
				}
			}
			return null;
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null) return t;
			}
			return null;
		}
	}
}
