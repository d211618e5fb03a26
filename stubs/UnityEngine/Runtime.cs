// Stand-in for the Unity engine (UnityEngine): the host interface (EngineHost) and the runtime behind it
// (frame loop, messages by name, coroutines, activation, Destroy, Instantiate, triggers, level loading).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

#pragma warning disable SYSLIB0050 // Unity's serialization rules read [NonSerialized] and [Serializable]

namespace UnityEngine
{
	// The stand-in's host interface: what the Unity player and its scene files would do. Used by the
	// console player and by tests; the game's code does not call it.
	public static class EngineHost
	{
		// Drops every object, prefab, scene builder, input, time and the PlayerPrefs cache.
		public static void Reset()
		{
			Runtime.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Application.Reset();
			Screen.width = 1024;
			Screen.height = 768;
		}

		// Application.persistentDataPath; PlayerPrefs is kept there.
		public static void SetDataPath(string folder)
		{
			Application.s_PersistentDataPath = folder;
			PlayerPrefs.Reset();
		}

		public static void SetScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		// build creates the scene's objects; their Awake/OnEnable run after it returns, as on a scene load.
		public static void RegisterScene(int index, string name, Action build)
		{
			Runtime.scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		// Resources.Load(resourcesPath) answers this object; it is made a prefab (no messages).
		public static void RegisterPrefab(string resourcesPath, GameObject prefab)
		{
			MakePrefab(prefab);
			Runtime.prefabs[resourcesPath] = prefab;
		}

		// Takes the object out of the scene: it and its children get no messages; Instantiate copies it
		// as an active object. Call it before adding components, so none of them wakes.
		public static GameObject MakePrefab(GameObject go)
		{
			if (go.m_IsPrefab) return go;
			go.m_IsPrefab = true;
			Runtime.roots.Remove(go);
			Runtime.RefreshActive(go);
			return go;
		}

		// Application.LoadLevel(0) and one frame.
		public static void LoadFirstScene()
		{
			Application.LoadLevel(0);
			Step();
		}

		// One frame.
		public static void Step() { Runtime.Step(); }

		// Frames for the given seconds of game time (at least one).
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
			for (int i = 0; i < frames && !Application.s_QuitRequested; i++) Step();
		}

		// Held state for the next frame; GetKeyDown/Up come from changes between frames.
		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }

		// Mouse position (pixels, origin bottom-left) and button 0 for the next frame.
		public static void SetMouse(float x, float y, bool held) { Input.SetMouse(x, y, held); }

		// Touches for the next frame. Later frames without a new call keep them: Began/Moved become
		// Stationary, Ended/Canceled go away.
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }

		// Input.acceleration (in g) from the next frame on.
		public static void SetAcceleration(Vector3 acceleration) { Input.SetAcceleration(acceleration); }

		public static void SendApplicationPause(bool paused) { Runtime.Broadcast("OnApplicationPause", paused); }

		// Set by Application.Quit().
		public static bool QuitRequested { get { return Application.s_QuitRequested; } }

		// Live scene objects (not prefabs), roots first then children, in creation order.
		public static IEnumerable<GameObject> AllObjects { get { return Runtime.AllSceneObjects(); } }

		// Exceptions thrown by the game's code from messages and coroutines (also printed).
		public static readonly List<Exception> Exceptions = new List<Exception>();
	}

	internal static class Runtime
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
		internal static int frameCount;
		internal static int hold;   // > 0 while a scene is built or a copy is made: activation waits
		internal static int pendingLevel = -1;
		internal static AsyncOperation pendingLoad;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly HashSet<string> reported = new HashSet<string>();

		internal static void Reset()
		{
			// Old references answer == null from now on.
			foreach (GameObject go in AllSceneObjects()) MarkDestroyed(go);
			foreach (GameObject go in prefabs.Values) MarkDestroyed(go);
			roots.Clear();
			behaviours.Clear();
			colliders.Clear();
			cameras.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			prefabs.Clear();
			overlaps.Clear();
			frameCount = 0;
			Time.s_Time = 0f;
			hold = 0;
			pendingLevel = -1;
			pendingLoad = null;
			reported.Clear();
			EngineHost.Exceptions.Clear();
		}

		static void MarkDestroyed(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			AddTree(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components) c.m_Destroyed = true;
				g.m_Destroyed = true;
			}
		}

		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) AddTree(root, list);
			return list;
		}

		static void AddTree(GameObject go, List<GameObject> list)
		{
			if (go.m_Destroyed) return;
			list.Add(go);
			foreach (Transform child in go.transform.m_Children) AddTree(child.gameObject, list);
		}

		#region Messages
		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name), out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsAbstract && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc)
					{
						found = m;
						break;
					}
				}
			}
			methods[(type, name)] = found;
			return found;
		}

		internal static void Send(Component c, string name, params object[] args)
		{
			if (!(c is MonoBehaviour)) return;
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null) return;
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e);
			}
		}

		// Printed in full the first time, then one line.
		internal static void ReportException(Exception e)
		{
			EngineHost.Exceptions.Add(e);
			string text = e.ToString();
			if (reported.Add(text)) Console.WriteLine("Error: " + text);
			else Console.WriteLine("Error: " + e.GetType().Name + ": " + e.Message + " (again)");
		}

		// To every awake MonoBehaviour of the scene.
		internal static void Broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.m_Destroyed && b.m_Awoken && b.gameObject.m_ActiveCached) Send(b, name, args);
		}
		#endregion

		#region Activation
		internal static void RefreshActive(GameObject go)
		{
			if (hold > 0) return;
			Walk(go);
		}

		// Brings each component's messages in line with its object's active state and its enabled flag:
		// Awake/OnEnable, or OnDisable (and its coroutines stop when the object went inactive).
		static void Walk(GameObject go)
		{
			bool now = go.activeInHierarchy && !go.m_Dying;
			bool changed = now != go.m_ActiveCached;
			go.m_ActiveCached = now;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (go.m_ActiveCached != now) break;
				if (c.m_Destroyed) continue;
				if (now) Activate(c);
				else Deactivate(c, changed);
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) Walk(child.gameObject);
		}

		static bool IsEnabled(Component c)
		{
			Behaviour b = c as Behaviour;
			return b == null || b.enabled;
		}

		static void Activate(Component c)
		{
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Send(c, "Awake");
			}
			if (c.m_Destroyed || !c.gameObject.m_ActiveCached) return;
			if (IsEnabled(c) && !c.m_EnableSent)
			{
				c.m_EnableSent = true;
				c.EngineOnEnable();
				Send(c, "OnEnable");
			}
			else if (!IsEnabled(c) && c.m_EnableSent) Deactivate(c, false);
		}

		static void Deactivate(Component c, bool stopCoroutines)
		{
			if (c.m_EnableSent)
			{
				c.m_EnableSent = false;
				c.EngineOnDisable();
				Send(c, "OnDisable");
			}
			if (stopCoroutines) StopCoroutines(c);
		}

		static void StopCoroutines(Component c)
		{
			foreach (Coroutine co in coroutines)
				if (ReferenceEquals(co.m_Owner, c)) co.m_Done = true;
		}

		internal static void ComponentAdded(Component c)
		{
			if (hold > 0 || !c.gameObject.m_ActiveCached) return;
			Activate(c);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (hold > 0 || b.m_GameObject == null || !b.gameObject.m_ActiveCached || !b.m_Awoken) return;
			if (b.enabled && !b.m_EnableSent)
			{
				b.m_EnableSent = true;
				b.EngineOnEnable();
				Send(b, "OnEnable");
			}
			else if (!b.enabled && b.m_EnableSent)
			{
				Deactivate(b, false);
			}
		}
		#endregion

		#region Destroy
		static void DestroyNow(Object o)
		{
			if (o.m_Destroyed) return;
			if (o is GameObject) DestroyGameObject((GameObject)o);
			else if (o is Transform) o.m_DestroyPending = false;
			else if (o is Component) DestroyComponent((Component)o);
			else o.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			AddTree(go, tree);
			foreach (GameObject g in tree) g.m_Dying = true;
			Walk(go);
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy");
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components)
				{
					StopCoroutines(c);
					c.m_Destroyed = true;
				}
				g.m_Destroyed = true;
			}
			go.transform.SetParentRaw(null);
			roots.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			Deactivate(c, true);
			if (c.m_Awoken) Send(c, "OnDestroy");
			c.m_Destroyed = true;
			c.gameObject.m_Components.Remove(c);
		}

		static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			behaviours.RemoveAll(b => b.m_Destroyed);
			colliders.RemoveAll(c => c.m_Destroyed);
			cameras.RemoveAll(c => c.m_Destroyed);
			coroutines.RemoveAll(co => co.m_Done);
		}
		#endregion

		#region Instantiate
		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			hold++;
			try
			{
				copy = CloneTree(source, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				copy.name = source.name + "(Clone)";
				copy.transform.localPosition = placed ? position : source.transform.position;
				copy.transform.localRotation = placed ? rotation : source.transform.rotation;
				roots.Add(copy);
			}
			finally
			{
				hold--;
			}
			RefreshActive(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (parent != null) go.transform.SetParentRaw(parent);
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponent(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.m_Children)
				if (!child.gameObject.m_Destroyed) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static readonly Assembly engine = typeof(Object).Assembly;
		const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Fields as Unity serializes them: for scripts public or [SerializeField] ones of a serializable
		// type; for the engine's own components all their fields (not [NonSerialized]).
		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool builtin = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(DeclaredFields))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
					object v = f.GetValue(source);
					if (builtin) f.SetValue(target, CopyBuiltin(v, map));
					else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
						f.SetValue(target, CopyValue(v, map, 0));
				}
			}
		}

		static object CopyBuiltin(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) return Remap(o, map);
			Object[] array = v as Object[];
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array[i], map), i);
				return copy;
			}
			return v;
		}

		static Object Remap(Object o, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) return mapped;
			return o;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsArray || IsList(t))
			{
				if (t.IsArray && t.GetArrayRank() != 1) return false;
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				return !e.IsArray && !IsList(e) && IsSerializable(e);
			}
			if (t.Assembly == engine) return t.IsValueType;
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || t.Assembly == typeof(object).Assembly) return false;
			if (t.Assembly.GetName().Name.StartsWith("System")) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) return Remap(o, map);
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (IsList(t))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			// Plain objects nested deeper than this get null here; Unity's serialization stops at
			// ten levels and warns when it hits that limit.
			if (depth > 7) return null;
			object target;
			try
			{
				target = Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				target = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			}
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
			{
				foreach (FieldInfo f in k.GetFields(DeclaredFields))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
						f.SetValue(target, CopyValue(f.GetValue(v), map, depth + 1));
				}
			}
			return target;
		}
		#endregion

		#region Frame
		// The game's task continuations (ContinueWith on the Parse stand-in's tasks) made during a frame
		// run on this loop at the start of the next one, so a run is repeatable.
		sealed class FrameTaskScheduler : TaskScheduler
		{
			readonly List<Task> queued = new List<Task>();

			protected override void QueueTask(Task task) { lock (queued) queued.Add(task); }
			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return !taskWasPreviouslyQueued && TryExecuteTask(task); }
			protected override IEnumerable<Task> GetScheduledTasks() { lock (queued) return queued.ToArray(); }

			public void RunQueued()
			{
				Task[] tasks;
				lock (queued) { tasks = queued.ToArray(); queued.Clear(); }
				foreach (Task task in tasks) TryExecuteTask(task);
			}
		}

		static readonly FrameTaskScheduler frameTasks = new FrameTaskScheduler();

		internal static void Step()
		{
			Task frame = new Task(Frame);
			frame.RunSynchronously(frameTasks);
			frame.GetAwaiter().GetResult();
		}

		static void Frame()
		{
			Input.BeginFrame();
			frameTasks.RunQueued();

			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.m_Started && !b.m_Destroyed && b.m_EnableSent)
				{
					b.m_Started = true;
					Send(b, "Start");
				}
			}
			// FixedUpdate runs exactly once per frame here, just before Update; Unity runs it zero
			// or more times per frame on its own fixed time step.
			CallStarted("FixedUpdate");
			CallStarted("Update");
			RunCoroutines(false);
			Triggers();
			CallStarted("LateUpdate");
			ProcessDestroys();      // as in Unity: objects destroyed this frame are gone before end-of-frame coroutines
			RunCoroutines(true);
			ProcessDestroys();
			LoadPendingLevel();

			frameCount++;
			// Time.time is the frame count times a fixed deltaTime, so game time never follows the
			// wall clock as it does in Unity.
			Time.s_Time = (float)(frameCount * (double)Time.deltaTime);
		}

		static void CallStarted(string name)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.m_Started && b.m_EnableSent && !b.m_Destroyed) Send(b, name);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed)
				{
					co.m_Done = true;
					continue;
				}
				if (co.Ready(endOfFrame)) co.Resume();
			}
			coroutines.RemoveAll(co => co.m_Done);
		}

		static bool Live(Collider c)
		{
			return !c.m_Destroyed && c.enabled && c.gameObject.m_ActiveCached;
		}

		/// <summary>
		/// Every live collider pair on different roots counts as a trigger when their world boxes
		/// overlap or touch, with no Rigidbody or isTrigger check, and no OnTriggerStay is ever
		/// sent; Unity needs a Rigidbody on one side and sends OnTriggerStay each frame of contact.
		/// </summary>
		static void Triggers()
		{
			List<Collider> live = colliders.FindAll(Live);
			int n = live.Count;
			Vector3[] centers = new Vector3[n];
			Vector3[] halves = new Vector3[n];
			for (int i = 0; i < n; i++) live[i].GetWorldBox(out centers[i], out halves[i]);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					if (ReferenceEquals(live[i].transform.root, live[j].transform.root)) continue;
					Vector3 d = centers[i] - centers[j];
					Vector3 h = halves[i] + halves[j];
					if (Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y && Math.Abs(d.z) <= h.z) now.Add((live[i], live[j]));
				}
			}
			HashSet<(Collider, Collider)> before = overlaps;
			overlaps = now;
			foreach ((Collider, Collider) p in now)
			{
				if (before.Contains(p)) continue;
				SendTrigger(p.Item1, p.Item2, "OnTriggerEnter");
				SendTrigger(p.Item2, p.Item1, "OnTriggerEnter");
			}
			foreach ((Collider, Collider) p in before)
			{
				// Unity sends no exit when a collider was disabled, deactivated or destroyed.
				if (now.Contains(p) || !Live(p.Item1) || !Live(p.Item2)) continue;
				SendTrigger(p.Item1, p.Item2, "OnTriggerExit");
				SendTrigger(p.Item2, p.Item1, "OnTriggerExit");
			}
		}

		static void SendTrigger(Collider self, Collider other, string name)
		{
			if (self.m_Destroyed || self.gameObject == null) return;
			foreach (Component c in self.gameObject.m_Components.ToArray())
				if (c.m_Awoken && !c.m_Destroyed) Send(c, name, other);
		}

		static void LoadPendingLevel()
		{
			if (pendingLevel < 0) return;
			int index = pendingLevel;
			AsyncOperation op = pendingLoad;
			pendingLevel = -1;
			pendingLoad = null;
			KeyValuePair<string, Action> scene;
			if (!scenes.TryGetValue(index, out scene))
			{
				Debug.LogError("LoadLevel: no scene registered for index " + index);
				Application.s_IsLoadingLevel = false;
				if (op != null) op.m_Done = true;
				return;
			}
			foreach (GameObject root in roots.ToArray())
				if (!root.m_KeepOnLoad) DestroyGameObject(root);
			ProcessDestroys();
			overlaps.RemoveWhere(p => p.Item1.m_Destroyed || p.Item2.m_Destroyed);
			Application.s_LoadedLevelName = scene.Key;
			hold++;
			try
			{
				if (scene.Value != null) scene.Value();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			finally
			{
				hold--;
			}
			foreach (GameObject root in roots.ToArray()) RefreshActive(root);
			Application.s_IsLoadingLevel = pendingLevel >= 0;
			if (op != null) op.m_Done = true;
		}
		#endregion
	}
}
