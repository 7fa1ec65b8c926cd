// Stand-in for the game engine's player loop. The host program (the start) builds scenes and calls
// Engine.RunFrame; everything else here is the engine's documented order: Awake and OnEnable as an
// object comes alive, Start before its first Update, Update, Invoke, coroutines, LateUpdate, OnGUI,
// end-of-frame coroutines, then Destroy and LoadLevel take effect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<Component> _behaviours = new List<Component>();
		private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly List<Invocation> _invokes = new List<Invocation>();
		private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		private static List<Component> _deferred;
		private static string _pendingLevel;

		/// <summary>Builds the named scene; set by the host. LoadLevel calls it.</summary>
		public static Action<string> SceneBuilder;

		/// <summary>Exceptions thrown by scripts, which the engine logs and goes on after.</summary>
		public static int errorCount;

		/// <summary>Set by Application.Quit.</summary>
		public static bool quitRequested;

		private class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		/// <summary>Runs one frame of the given length.</summary>
		public static void RunFrame(float deltaTime)
		{
			// The frame length is used exactly as the host passes it, with no cap like Unity's
			// Time.maximumDeltaTime, so a long step moves timers, Invoke and WaitForSeconds by the
			// whole amount at once.
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			Input.BeginFrame();
			foreach (Component c in _behaviours.ToArray())
			{
				if (!c.started && c.awoken && c.isRunning)
				{
					c.started = true;
					// A Start that returns IEnumerator runs as a coroutine, as the engine does.
					if (Call(c, "Start", null) is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine, null);
				}
			}
			// Only Update, LateUpdate and OnGUI are broadcast each frame. FixedUpdate is never
			// called, unlike Unity, which calls it on a fixed timestep.
			Broadcast("Update");
			foreach (Invocation inv in _invokes.ToArray())
			{
				if (inv.time > Time.time) continue;
				_invokes.Remove(inv);
				if (!inv.owner.destroyed && inv.owner.gameObject.activeInHierarchy) Call(inv.owner, inv.method, null);
			}
			StepCoroutines(false);
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			Broadcast("OnGUI");
			GUI.EndFrame();
			StepCoroutines(true);
			// Queued destroys run here, after OnGUI and end-of-frame coroutines. An object
			// destroyed during Update therefore still gets LateUpdate and OnGUI in that frame.
			// Unity destroys it before rendering, which comes before OnGUI and WaitForEndOfFrame.
			foreach (KeyValuePair<Object, float> d in _destroyQueue.ToArray())
			{
				if (d.Value > Time.time) continue;
				_destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			if (_pendingLevel != null)
			{
				string level = _pendingLevel;
				_pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		/// <summary>Builds objects as a scene file would: Awake and OnEnable run once all is built.</summary>
		public static void BuildScene(Action build)
		{
			List<Component> outer = _deferred;
			_deferred = new List<Component>();
			List<Component> made = _deferred;
			try { build(); }
			finally { _deferred = outer; }
			foreach (Component c in made) Wake(c);
		}

		/// <summary>Takes a built object out of the scene and keeps it as an asset (a prefab).</summary>
		public static GameObject MakeAsset(GameObject go)
		{
			go.transform.SetParentRaw(null);
			foreach (GameObject g in Subtree(go))
			{
				g.isAsset = true;
				_objects.Remove(g);
				foreach (Component c in g.components) _behaviours.Remove(c);
			}
			return go;
		}

		/// <summary>Clears every object and timer, for a fresh start in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in _objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			_objects.Clear();
			_behaviours.Clear();
			_destroyQueue.Clear();
			_invokes.Clear();
			_pendingLevel = null;
			errorCount = 0;
			quitRequested = false;
			Time.time = 0f;
			Time.frameCount = 0;
			Input.acceleration = Vector3.zero;
			Input.SetTouches();
			Application.loadedLevelName = string.Empty;
		}

		public static IEnumerable<GameObject> LiveObjects() { return _objects.ToArray(); }

		internal static void Register(List<GameObject> made)
		{
			foreach (GameObject go in made)
			{
				_objects.Add(go);
				foreach (Component c in go.components)
					if (!(c is Transform)) ComponentAdded(c);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isAsset) return;
			_behaviours.Add(c);
			if (_deferred != null) _deferred.Add(c);
			else Wake(c);
		}

		private static void Wake(Component c)
		{
			if (c.destroyed || c.awoken || c.gameObject.isAsset || !c.gameObject.activeInHierarchy) return;
			c.awoken = true;
			Call(c, "Awake", null);
			if (c.isRunning && !c.enabledCalled)
			{
				c.enabledCalled = true;
				Call(c, "OnEnable", null);
			}
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.isAsset) return;
			foreach (GameObject g in Subtree(go))
				foreach (Component c in g.components.ToArray())
				{
					if (c is Transform) continue;
					if (!c.awoken) { if (_deferred == null || !_deferred.Contains(c)) Wake(c); continue; }
					Refresh(c);
					if (!g.activeInHierarchy && c is MonoBehaviour mb) mb.StopAllCoroutines();
				}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.awoken) Refresh(b);
		}

		private static void Refresh(Component c)
		{
			bool running = c.isRunning;
			if (running == c.enabledCalled) return;
			c.enabledCalled = running;
			Call(c, running ? "OnEnable" : "OnDisable", null);
		}

		private static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
			return list;
		}

		private static void Broadcast(string message)
		{
			foreach (Component c in _behaviours.ToArray())
				if (c.started && Find(c.GetType(), message) != null && c.isRunning) Call(c, message, null);
		}

		/// <summary>
		/// Calls a message method by name (any visibility, inherited too) with no argument or one,
		/// logging what it throws. Returns the method's result.
		/// </summary>
		internal static object Call(Component target, string method, object arg)
		{
			MethodInfo m = Find(target.GetType(), method);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args;
			if (ps.Length == 0) args = null;
			else if (ps.Length == 1) args = new object[] { Convert(arg, ps[0].ParameterType) };
			else return null;
			try
			{
				return m.Invoke(m.IsStatic ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				errorCount++;
				Debug.LogError("Exception in " + target.GetType().Name + "." + method + ": " + e.InnerException);
				return null;
			}
		}

		private static object Convert(object arg, Type type)
		{
			if (arg == null || type.IsInstanceOfType(arg)) return arg;
			if (arg is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
				return System.Convert.ChangeType(arg, type);
			return arg;
		}

		private static MethodInfo Find(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo m;
			if (_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
			}
			_methods[key] = m;
			return m;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			// As in the engine, an inactive object cannot start a coroutine.
			if (!owner.gameObject.activeInHierarchy) return null;
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			owner.coroutines.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
		private static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e)
			{
				errorCount++;
				Debug.LogError("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more) { c.Stop(); return; }
			c.waitingFor = c.routine.Current;
			c.yieldFrame = Time.frameCount;
			if (c.waitingFor is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitingFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= c.yieldFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeTime;
			if (w is Coroutine inner) return inner.done;
			if (w is WWW www) return www.isDone;
			return true;
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (Component b in _behaviours.ToArray())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb == null || mb.coroutines.Count == 0 || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				foreach (Coroutine c in mb.coroutines.ToArray())
					if (!c.done && Ready(c, endOfFrame)) Step(c);
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time)
		{
			_invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			_invokes.RemoveAll(i => i.owner == owner && i.method == method);
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (!ReferenceEquals(obj, null)) _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		/// <summary>Every script of the object (and its children) is disabled before any is destroyed.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			List<Component> parts = new List<Component>();
			if (go != null) foreach (GameObject g in Subtree(go)) parts.AddRange(g.components);
			else if (obj is Component) parts.Add((Component)obj);
			else { obj.destroyed = true; return; }
			foreach (Component c in parts)
				if (c.enabledCalled && !c.destroyed) { c.enabledCalled = false; Call(c, "OnDisable", null); }
			foreach (Component c in parts)
			{
				if (c.destroyed) continue;
				if (c.awoken) Call(c, "OnDestroy", null);
				if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); _invokes.RemoveAll(i => i.owner == mb); }
				c.destroyed = true;
				_behaviours.Remove(c);
			}
			if (go == null) { ((Component)obj).gameObject.components.Remove((Component)obj); return; }
			foreach (GameObject g in Subtree(go)) { g.destroyed = true; _objects.Remove(g); }
			go.transform.SetParentRaw(null);
		}

		internal static void RequestLevel(string name) { _pendingLevel = name; }

		private static void LoadLevelNow(string name)
		{
			foreach (GameObject go in _objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			Application.loadedLevelName = name;
			// Unlike Unity, which does not log a level load, this stub writes the level name to
			// the log.
			Debug.Log("Loading level " + name);
			if (SceneBuilder != null) BuildScene(() => SceneBuilder(name));
		}
	}

	public static partial class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}
