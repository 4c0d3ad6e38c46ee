// Engine plumbing of the Unity stand-in (not a Unity type): the scene's objects, the lifecycle, the frame loop,
// the scene and prefab tables the player fills, and the animation clips it registers. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameStep = 0.02f;

		// Raised at the start of every frame, before Start, FixedUpdate and Update (input devices read here).
		public static event Action FrameStarted;
		public static bool LogAudio;
		public static bool QuitRequested;
		/// <summary>
		/// Fixed under the home folder, whereas Unity on Linux builds this path from
		/// XDG_CONFIG_HOME and the project's company and product names.
		/// </summary>
		public static string PersistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "ISWB");
		public static List<string> Errors = new List<string>();

		class InvokeEntry { public MonoBehaviour target; public string method; public float time; }
		class TimedDestroy { public Object obj; public float time; }
		internal class Clip { public float length; public string[] events; }

		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Component> tickers = new List<Component>();
		static Stack<List<Component>> deferred = new Stack<List<Component>>();
		static int prefabDepth;
		static int nextOrder;
		static List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<TimedDestroy> destroys = new List<TimedDestroy>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
		internal static string loadedLevel = "";
		static string pendingLevel;
		static AsyncOperation pendingOperation;
		static bool inFrame;
		static bool booted;
		internal static bool inFixedStep;
		static float fixedAccumulator;

		// ---- tables the player fills ----

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[path] = build;
		}

		public static void RegisterClip(string clip, float length, params string[] events)
		{
			clips[clip] = new Clip { length = length, events = events };
		}

		public static bool HasScene(string name)
		{
			return scenes.ContainsKey(name);
		}

		internal static GameObject LoadPrefab(string path)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(path, out prefab))
				return prefab;
			Func<GameObject> build;
			if (!prefabBuilders.TryGetValue(path, out build))
				return null;
			prefabDepth++;
			try
			{
				prefab = build();
			}
			finally
			{
				prefabDepth--;
			}
			prefabs[path] = prefab;
			return prefab;
		}

		// Builds a prefab-like object outside the scene (no lifecycle), as the player does for prefabs.
		public static GameObject BuildOutsideScene(Func<GameObject> build)
		{
			prefabDepth++;
			try
			{
				return build();
			}
			finally
			{
				prefabDepth--;
			}
		}

		// ---- start, frames ----

		// Runs the game's start-up methods ([RuntimeInitializeOnLoadMethod]) and loads the first scene.
		public static void Boot(string firstScene)
		{
			if (!booted)
			{
				booted = true;
				Screen.ReadKept();
				RunInitializeMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
			}
			LoadLevelNow(firstScene);
			RunInitializeMethods(RuntimeInitializeLoadType.AfterSceneLoad);
		}

		static HashSet<MethodInfo> initialized = new HashSet<MethodInfo>();

		static void RunInitializeMethods(RuntimeInitializeLoadType when)
		{
			// Unity loads every script assembly before the first scene: the program's references may not be loaded yet.
			Assembly entry = Assembly.GetEntryAssembly();
			if (entry != null)
				foreach (AssemblyName n in entry.GetReferencedAssemblies())
					Assembly.Load(n);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!a.GetReferencedAssemblies().Any(n => n.Name == typeof(Host).Assembly.GetName().Name))
					continue;
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException) { continue; }
				foreach (Type t in types)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						RuntimeInitializeOnLoadMethodAttribute attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
						if (attr == null || attr.loadType != when || !initialized.Add(m))
							continue;
						try
						{
							m.Invoke(null, null);
						}
						catch (TargetInvocationException e)
						{
							Debug.LogException(e.InnerException);
						}
					}
				}
			}
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Step();
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames(Mathf.CeilToInt(seconds / FrameStep - 0.001f));
		}

		public static void Step()
		{
			inFrame = true;
			try
			{
				Time.frameCount++;
				// Every frame advances game time, unscaled time and realtimeSinceStartup by
				// exactly FrameStep, however long it really took, whereas Unity measures the real
				// elapsed time.
				Time.unscaledDeltaTime = FrameStep;
				Time.deltaTimeValue = FrameStep * Time.timeScale;
				Time.time += Time.deltaTimeValue;
				Time.unscaledTime += FrameStep;
				Time.realtimeSinceStartup += FrameStep;

				if (FrameStarted != null)
					FrameStarted();
				RunStarts();

				fixedAccumulator += Time.deltaTimeValue;
				while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					inFixedStep = true;
					try
					{
						ForEachRunning("FixedUpdate");
						Physics2D.Simulate(Time.fixedDeltaTime);
					}
					finally
					{
						inFixedStep = false;
					}
				}

				RunStarts();
				ForEachRunning("Update");
				RunInvokes();
				Coroutine.RunAll();
				foreach (Component c in tickers.ToArray())
					if (!c.destroyed && c.go.activeInHierarchy)
						c.EngineTick();
				ForEachRunning("LateUpdate");
				// OnGUI runs once per frame, whereas Unity calls it several times a frame, once
				// for each GUI event such as layout and repaint.
				ForEachRunning("OnGUI");
				RunDestroys();
			}
			finally
			{
				inFrame = false;
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				AsyncOperation op = pendingOperation;
				pendingLevel = null;
				pendingOperation = null;
				LoadLevelNow(level);
				// An async request completes at the end of the same step as a plain one, with the
				// whole scene built at once, whereas Unity loads it over several frames.
				if (op != null)
					op.done = true;
			}
		}

		static void RunStarts()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.started || !b.awoken || b.destroyed || !b.enabled || !b.go.activeInHierarchy)
					continue;
				b.started = true;
				Messages.Call(b, "Start", null);
			}
		}

		static void ForEachRunning(string message)
		{
			Compact();
			MonoBehaviour[] list = behaviours.ToArray();
			foreach (MonoBehaviour b in list)
			{
				if (!b.started || !b.onEnabled || b.destroyed)
					continue;
				MethodInfo m = Messages.Find(b.GetType(), message);
				if (m != null)
					Messages.Call(b, m, null);
			}
		}

		static void Compact()
		{
			behaviours.RemoveAll(b => b.destroyed);
			tickers.RemoveAll(c => c.destroyed);
		}

		// ---- objects and lifecycle ----

		internal static void Register(GameObject go)
		{
			if (prefabDepth > 0)
			{
				go.isPrefab = true;
				return;
			}
			go.order = nextOrder++;
			objects.Add(go);
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			objects.RemoveAll(o => o.destroyed);
			return objects.ToArray();
		}

		internal static void OnComponentAdded(Component c)
		{
			if (c.go.isPrefab)
				return;
			if (c is MonoBehaviour)
				behaviours.Add((MonoBehaviour)c);
			if (c.Ticks)
				tickers.Add(c);
			if (c is Collider2D)
				Physics2D.colliders.Add((Collider2D)c);
			if (c is SpringJoint2D)
				Physics2D.springs.Add((SpringJoint2D)c);
			if (deferred.Count > 0)
			{
				deferred.Peek().Add(c);
				c.deferredLifecycle = true;
			}
			else if (c.go.activeInHierarchy)
			{
				Activate(c);
			}
		}

		internal static void BeginDeferred()
		{
			deferred.Push(new List<Component>());
		}

		internal static void EndDeferred()
		{
			EndDeferred(false);
		}

		static void EndDeferred(bool sceneLoad)
		{
			List<Component> list = deferred.Pop();
			foreach (Component c in list)
			{
				c.deferredLifecycle = false;
				if (sceneLoad && c is MonoBehaviour)
					Cloner.FillDefaults((MonoBehaviour)c);
			}
			for (int i = 0; i < list.Count; i++)
				if (!list[i].destroyed && list[i].go.activeInHierarchy)
					Activate(list[i]);
		}

		static void Activate(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
			{
				c.OnBecameActive();
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, "Awake", null);
			}
			if (b.enabled && !b.onEnabled && !b.destroyed && b.go.activeInHierarchy)
			{
				b.onEnabled = true;
				Messages.Call(b, "OnEnable", null);
			}
		}

		static void Deactivate(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.onEnabled)
				return;
			b.onEnabled = false;
			Messages.Call(b, "OnDisable", null);
		}

		// The object and its descendants that are active in the hierarchy.
		internal static List<GameObject> ActiveSubtree(GameObject go)
		{
			return go.isPrefab ? new List<GameObject>() : Subtree(go, false).ToList();
		}

		internal static IEnumerable<GameObject> Subtree(GameObject go, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.go.destroyed || (!includeInactive && !child.go.activeSelfFlag))
					continue;
				foreach (GameObject g in Subtree(child.go, includeInactive))
					yield return g;
			}
		}

		internal static void ActivationChanged(GameObject go, List<GameObject> before)
		{
			if (go.isPrefab)
				return;
			List<GameObject> after = ActiveSubtree(go);
			foreach (GameObject g in before)
			{
				if (after.Contains(g))
					continue;
				foreach (Component c in g.components.ToArray())
				{
					Deactivate(c);
					if (c is MonoBehaviour)
						((MonoBehaviour)c).StopAllCoroutines();
				}
			}
			foreach (GameObject g in after)
			{
				if (before.Contains(g))
					continue;
				foreach (Component c in g.components.ToArray())
					if (!c.deferredLifecycle && !c.destroyed && g.activeInHierarchy)
						Activate(c);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour m = b as MonoBehaviour;
			if (m == null || m.go.isPrefab || m.deferredLifecycle || !m.awoken)
				return;
			if (m.enabled && m.go.activeInHierarchy && !m.onEnabled)
			{
				m.onEnabled = true;
				Messages.Call(m, "OnEnable", null);
			}
			else if (!m.enabled && m.onEnabled)
			{
				m.onEnabled = false;
				Messages.Call(m, "OnDisable", null);
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroys.Add(new TimedDestroy { obj = obj, time = t <= 0f ? -1f : Time.time + t });
			if (!inFrame && t <= 0f)
				RunDestroys();
		}

		static void RunDestroys()
		{
			foreach (TimedDestroy d in destroys.ToArray())
			{
				if (d.time >= 0f && d.time > Time.time)
					continue;
				destroys.Remove(d);
				if (!d.obj.destroyed)
					DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> all = Subtree(go, true).ToList();
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						Deactivate(c);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						DestroyComponent(c);
				foreach (GameObject g in all)
					g.destroyed = true;
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform destroys its whole GameObject, whereas Unity refuses and
				// logs an error telling the caller to destroy the GameObject instead.
				if (comp is Transform)
				{
					DestroyNow(comp.go);
					return;
				}
				Deactivate(comp);
				DestroyComponent(comp);
				comp.go.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				b.StopAllCoroutines();
				if (b.awoken)
					Messages.Call(b, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time });
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == target && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.time > Time.time)
					continue;
				invokes.Remove(e);
				if (e.target.destroyed)
					continue;
				MethodInfo m = Messages.Find(e.target.GetType(), e.method);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
				else
					Messages.Call(e.target, m, null);
			}
		}

		// ---- scenes ----

		internal static void RequestLevel(string name, AsyncOperation op)
		{
			if (!inFrame)
			{
				LoadLevelNow(name);
				if (op != null)
					op.done = true;
				return;
			}
			pendingLevel = name;
			pendingOperation = op;
		}

		static void LoadLevelNow(string name)
		{
			foreach (GameObject go in SceneObjects())
				if (!go.destroyed && go.transform.parentTransform == null && !go.persistent)
					DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			invokes.RemoveAll(i => i.target.destroyed);
			loadedLevel = name ?? "";
			Action build;
			// The current scene is already torn down by this point, so an unknown name leaves an
			// empty scene, whereas Unity logs an error and keeps the current scene.
			if (string.IsNullOrEmpty(name) || !scenes.TryGetValue(name, out build))
			{
				Console.WriteLine("Scene '" + name + "' is not in the player's scene table: the scene is empty.");
				return;
			}
			BeginDeferred();
			try
			{
				build();
			}
			finally
			{
				EndDeferred(true);
			}
		}

		// ---- for tests: back to an empty engine ----

		public static void Reset()
		{
			foreach (GameObject go in objects)
				go.destroyed = true;
			foreach (MonoBehaviour b in behaviours)
				b.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			tickers.Clear();
			deferred.Clear();
			invokes.Clear();
			destroys.Clear();
			coroutines.Clear();
			prefabs.Clear();
			pendingLevel = null;
			pendingOperation = null;
			loadedLevel = "";
			fixedAccumulator = 0f;
			QuitRequested = false;
			booted = false;
			initialized.Clear();
			Errors.Clear();
			Time.Reset();
			Physics2D.Reset();
			Resources.Reset();
		}
	}
}
