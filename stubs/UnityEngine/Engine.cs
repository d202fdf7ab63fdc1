// Stand-in for the Unity engine's player loop: messages found by reflection, Invoke, coroutines,
// Instantiate as a deep copy, end-of-frame destruction and scene loads through the host's builders
// (async ones over some frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each frame advances by exactly this, unlike Unity, which measures the real time between
		/// frames.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int loading;
		static string pendingScene;
		static AsyncOperation pendingOperation;

		/// <summary>Per-frame work of the tween kits, run after the scripts' Update.</summary>
		public static event Action Updaters;
		/// <summary>Told when Reset clears everything, so the kits drop their running work.</summary>
		internal static event Action Resetting;
		/// <summary>Told before a scene load takes the objects of the scene it replaces.</summary>
		public static event Action SceneUnloading;
		/// <summary>Told the name of each scene once it is built.</summary>
		public static event Action<string> SceneLoaded;
		/// <summary>Every exception a script threw; the frame goes on, as in the engine.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; internal set; }

		internal class Invocation { public MonoBehaviour target; public string method; public double time; }

		/// <summary>Registers the builder that creates the objects of a scene.</summary>
		public static void AddScene(string name, Action builder) { builders[name] = builder; }

		/// <summary>Builds a scene now: objects created by the builder wake once it has returned.</summary>
		public static void Build(Action builder)
		{
			loading++;
			try { builder(); }
			finally { loading--; }
			if (loading == 0)
				foreach (GameObject go in SceneObjects())
					if (go.transform.parent == null && go.activeSelf) Activate(go);
		}

		/// <summary>Takes an object out of the scene: a prefab, copied by Instantiate, never woken.</summary>
		public static T Prefab<T>(T obj) where T : Object
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			foreach (Transform t in go.transform.SelfAndDescendants(true))
			{
				t.gameObject.inScene = false;
				scene.Remove(t.gameObject);
			}
			return obj;
		}

		/// <summary>Destroys every object, kept ones too, and clears the queues: a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null) DestroyNow(go);
			destroyQueue.Clear(); invokes.Clear(); coroutines.Clear(); Errors.Clear();
			Resetting?.Invoke();
			pendingScene = null; QuitRequested = false;
			Time.Reset();
			Input.Clear();
		}

		internal static void Register(GameObject go) { go.inScene = true; scene.Add(go); }
		/// <summary>Every object of the scene, children and inactive ones too, in creation order.</summary>
		public static List<GameObject> SceneObjects() { return new List<GameObject>(scene); }

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (Behaviour b in LiveBehaviours())
				if (!b.started && b.live && b.enabled)
				{
					b.started = true;
					Send(b, "Start");
				}
			// Only Start and Update are sent each frame; there is no FixedUpdate, LateUpdate or
			// physics step as in Unity.
			foreach (Behaviour b in LiveBehaviours())
				if (b.started && b.live && b.enabled) Send(b, "Update");

			foreach (Invocation inv in invokes.ToArray())
				if (inv.time <= Time.exactTime && invokes.Remove(inv) && !Object.IsNull(inv.target))
					Guard(() => Call(inv.target, inv.method));

			Resume(c => !c.endOfFrame);
			Updaters?.Invoke();
			Resume(c => c.endOfFrame);

			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			Input.EndFrame();

			// An async load goes on for some frames before the scene activates.
			if (pendingScene != null && (pendingOperation == null || pendingOperation.Loaded())) LoadNow();
		}

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (!builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: the host has no builder for it.");
				return;
			}
			pendingScene = name;
			pendingOperation = op;
		}

		static void LoadNow()
		{
			string name = pendingScene;
			AsyncOperation op = pendingOperation;
			pendingScene = null;
			SceneUnloading?.Invoke();
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
			invokes.RemoveAll(i => Object.IsNull(i.target));
			Build(builders[name]);
			if (op != null) op.Finish();
			SceneLoaded?.Invoke(name);
		}

		static List<Behaviour> LiveBehaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in scene)
				foreach (Component c in go.components)
					if (c is Behaviour b && b.live) list.Add(b);
			return list;
		}

		// ---- activation ----

		internal static void Activate(GameObject root)
		{
			if (loading > 0 || !root.inScene) return;
			foreach (Transform t in root.transform.SelfAndDescendants(false))
				foreach (Component c in t.gameObject.components.ToArray())
				{
					if (!(c is Behaviour b) || c.destroyed || !t.gameObject.activeInHierarchy) continue;
					if (!b.awoken)
					{
						b.awoken = true;
						Send(b, "Awake");
					}
					if (b.enabled && !b.live && !b.destroyed && t.gameObject.activeInHierarchy)
					{
						b.live = true;
						Send(b, "OnEnable");
					}
				}
		}

		internal static void Deactivate(GameObject root)
		{
			foreach (Transform t in root.transform.SelfAndDescendants(true))
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is Behaviour b) Disable(b);
		}

		internal static void Disable(Behaviour b)
		{
			coroutines.RemoveAll(c => c.owner == b);
			if (!b.live) return;
			b.live = false;
			Send(b, "OnDisable");
		}

		/// <summary>
		/// No OnDestroy message is sent to destroyed scripts, unlike Unity, which calls it on each
		/// destroyed script that was woken.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				Deactivate(go);
				foreach (Transform t in go.transform.SelfAndDescendants(true))
				{
					foreach (Component c in t.gameObject.components) c.destroyed = true;
					t.gameObject.destroyed = true;
					scene.Remove(t.gameObject);
				}
				if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b) Disable(b);
				c.destroyed = true;
				c.owner.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		// ---- messages ----

		/// <summary>Calls a script's message or method by name, non-public too, as the engine does.</summary>
		public static object Send(Object target, string method, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), method, args.Length);
			if (m == null) return null;
			object result = null;
			Guard(() => result = m.Invoke(target, args));
			return result;
		}

		internal static object Call(Object target, string method)
		{
			MethodInfo m = Find(target.GetType(), method, 0);
			if (m == null) throw new MissingMethodException(target.GetType().Name, method);
			return m.Invoke(target, null);
		}

		public static MethodInfo Find(Type type, string name, int argCount)
		{
			if (methods.TryGetValue((type, name + argCount), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
				if (found != null) break;
			}
			methods[(type, name + argCount)] = found;
			return found;
		}

		public static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Errors.Add(e);
				Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Resume(Predicate<Coroutine> phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && coroutines.Contains(c) && phase(c) && (c.endOfFrame || c.frame < Time.frameCount) && c.Ready()) Step(c);
		}

		static void Step(Coroutine c)
		{
			bool more = false;
			Guard(() => more = c.routine.MoveNext());
			if (!more)
			{
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			c.Wait(c.routine.Current);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Anything but a game object or component comes back as the same object, unlike Unity,
			// which copies such assets too.
			if (source == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			loading++;
			GameObject copy;
			try
			{
				copy = CloneTree(source, map, pairs);
				copy.name = source.name + "(Clone)";
				foreach ((Component from, Component to) in pairs)
				{
					CopyFields(from, to, map);
					InitSerialized(to, 0);
				}
			}
			finally { loading--; }
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (loading == 0 && copy.activeSelf) Activate(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(true);
			go.name = source.name;
			go.tag = source.tag;
			go.layer = source.layer;
			if (!source.activeSelf) go.SetActive(false);
			Transform st = source.transform, gt = go.transform;
			gt.m_LocalPosition = st.m_LocalPosition;
			gt.m_LocalRotation = st.m_LocalRotation;
			gt.m_LocalScale = st.m_LocalScale;
			map[source] = go;
			map[st] = gt;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(nc);
				map[c] = nc;
				pairs.Add((c, nc));
			}
			foreach (Transform child in st.children)
				CloneTree(child.gameObject, map, pairs).transform.SetParentRaw(gt);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					if (!Copyable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}

		/// <summary>What the serializer gives a fresh script: no serialized string, list, array or
		/// serializable class is left null.</summary>
		internal static void InitSerialized(object o, int depth)
		{
			if (depth > 7) return;
			for (Type t = o.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Copyable(ft)) continue;
					if (f.GetValue(o) != null || ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (!ft.IsAbstract)
					{
						object v = Activator.CreateInstance(ft, true);
						if (!(v is IList)) InitSerialized(v, depth + 1);
						f.SetValue(o, v);
					}
				}
		}

		static bool Copyable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			return t.IsValueType || t.IsSerializable && !t.FullName.StartsWith("System.") && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					IList nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(CopyValue(e, map));
					return nl;
			}
			Type t = v.GetType();
			if (t.IsValueType) return v;
			object copy = Activator.CreateInstance(t, true);
			CopyFields(v, copy, map);
			return copy;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, endOfFrame;
		internal int frame;
		object waiting;
		double until;

		internal void Wait(object current)
		{
			waiting = current;
			frame = Time.frameCount;
			endOfFrame = current is WaitForEndOfFrame;
			if (current is WaitForSeconds w) until = Time.exactTime + w.seconds;
		}

		internal bool Ready()
		{
			switch (waiting)
			{
				case WaitForSeconds _: return Time.exactTime >= until;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				default: return true;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public float progress { get; private set; }
		int frames;
		/// <summary>One frame of loading: progress rises a tenth a frame to 0.9, where the scene is
		/// loaded and activates the frame after.</summary>
		internal bool Loaded()
		{
			if (frames == 9) return true;
			progress = ++frames / 10f;
			return false;
		}
		internal void Finish() { isDone = true; progress = 1f; }
	}
}
