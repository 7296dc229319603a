// Stand-in for the Unity engine's player loop: frames, fixed steps, simulated time, scene loading through the
// host's scene builders, destroy queue, Instantiate's copy, Invoke and animation events. Not part of Unity's API:
// the player and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;
		// Scene index -> code that builds the scene's objects, as the scene asset would.
		public static Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		// Scripts whose Awake runs first when a scene loads (the project's script execution order).
		public static List<Type> ExecutionOrder = new List<Type>();
		public static List<string> Errors = new List<string>();
		public static int frameCount;

		static List<GameObject> all = new List<GameObject>();
		static List<Component> pending = new List<Component>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		static List<Tuple<Animator, Animator.Event, float>> animEvents = new List<Tuple<Animator, Animator.Event, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building;
		static int nextId, sceneToLoad = -1;
		static float fixedAccum;

		// Back to a fresh engine: no objects, time zero, the same random sequence.
		public static void Reset()
		{
			foreach (GameObject go in all.ToList()) go.destroyed = true;
			all.Clear(); pending.Clear(); destroyQueue.Clear(); invokes.Clear(); animEvents.Clear(); Errors.Clear();
			Scenes.Clear(); ExecutionOrder.Clear();
			frameCount = 0; sceneToLoad = -1; fixedAccum = 0; building = false;
			Time.Reset();
			Random.InitState(1);
			Input.Clear();
			Application.loadedLevel = 0;
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			return all.Where(g => !g.destroyed && !g.transform.root.gameObject.asset).ToList();
		}

		// Marks a new, still empty root object as an asset (a prefab): it is not in the scene and never runs.
		public static GameObject Prefab(GameObject go)
		{
			go.asset = true;
			return go;
		}

		// Runs code that builds objects as a scene would: Awake and OnEnable run after it, in script order.
		public static void Build(Action builder)
		{
			bool was = building;
			building = true;
			try { builder(); }
			finally { building = was; }
			if (was) return;
			List<Component> list = pending.OrderBy(c => Order(c)).ToList();
			pending.Clear();
			foreach (Component c in list)
				if (c && c.go.activeInHierarchy) Enable(c, true);
		}
		static int Order(Component c)
		{
			int i = ExecutionOrder.IndexOf(c.GetType());
			return i < 0 ? ExecutionOrder.Count : i;
		}

		public static void LoadScene(int index)
		{
			sceneToLoad = -1;
			foreach (GameObject go in all.Where(g => g.transform.parent == null && !g.keep).ToList())
				if (go.asset) RemoveTree(go); else DestroyNow(go);
			Application.loadedLevel = index;
			Time.levelLoad = Time.time;
			Debug.Log("[engine] scene " + index);
			Action builder;
			if (Scenes.TryGetValue(index, out builder)) Build(builder);
		}
		static void RemoveTree(GameObject go)
		{
			all.Remove(go);
			foreach (Transform c in go.transform.children) RemoveTree(c.gameObject);
		}
		internal static void RequestScene(int index) { sceneToLoad = index; }

		// Runs frames for the given seconds of real (unscaled) time.
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Frame()
		{
			frameCount++;
			Time.Advance(FrameTime);
			Input.NextFrame();
			fixedAccum += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			// Inside FixedUpdate, deltaTime is the fixed step, as in Unity.
			Time.deltaTime = Time.fixedDeltaTime;
			while (Time.timeScale > 0 && fixedAccum >= Time.fixedDeltaTime)
			{
				fixedAccum -= Time.fixedDeltaTime;
				// A script whose Start has not run yet skips this frame's fixed steps, so its
				// first FixedUpdate comes one frame after its Start. Unity calls Start ahead of
				// that frame's fixed steps.
				foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "FixedUpdate", null, false);
				foreach (Coroutine co in Routines()) if (co.fixedWait) Step(co);
			}
			Time.deltaTime = frameDelta;
			foreach (MonoBehaviour mb in Running())
				if (!mb.started)
				{
					mb.started = true;
					Call(mb, "Start", null, false);
				}
			// This list is built after the Start pass. A script woken or enabled during that pass
			// is already in it and gets Update here before its own Start, which waits for the next
			// frame. Unity runs Start before every script's first Update.
			foreach (MonoBehaviour mb in Running()) Call(mb, "Update", null, false);
			foreach (Coroutine co in Routines()) if (Ready(co)) Step(co);
			foreach (var inv in invokes.Where(i => Time.time >= i.Item3).ToList())
			{
				invokes.Remove(inv);
				if (inv.Item1) Call(inv.Item1, inv.Item2, null, true);
			}
			foreach (var ev in animEvents.Where(e => (e.Item2.unscaled ? Time.unscaledTime : Time.time) >= e.Item3).ToList())
			{
				animEvents.Remove(ev);
				if (ev.Item1 && ev.Item1.isActiveAndEnabled) ev.Item1.gameObject.SendMessage(ev.Item2.message, ev.Item2.argument);
			}
			foreach (MonoBehaviour mb in Running()) Call(mb, "LateUpdate", null, false);
			foreach (var d in destroyQueue.Where(d => Time.time >= d.Value).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			if (sceneToLoad >= 0) LoadScene(sceneToLoad);
		}

		static List<MonoBehaviour> Running()
		{
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(mb => mb.enabled && mb.awoken).ToList();
		}
		static List<Coroutine> Routines()
		{
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.SelectMany(mb => mb.routines).ToList();
		}
		public static void SendFocus(bool focus)
		{
			foreach (MonoBehaviour mb in Running()) Call(mb, "OnApplicationFocus", focus, false);
		}

		internal static void Register(GameObject go)
		{
			go.id = ++nextId;
			all.Add(go);
		}

		internal static void Added(Component c)
		{
			if (building) pending.Add(c);
			else if (c.go.activeInHierarchy) Enable(c, true);
		}

		// Awake (once) and OnEnable, or OnDisable, as an object or a behaviour turns on or off.
		static void Enable(Component c, bool on)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			Behaviour b = c as Behaviour;
			if (on)
			{
				if (mb != null && !mb.awoken)
				{
					mb.awoken = true;
					Call(mb, "Awake", null, false);
				}
				if (b != null && b.enabled && c.go.activeInHierarchy)
				{
					if (mb != null) Call(mb, "OnEnable", null, false);
					if (c is Animator) ((Animator)c).Fire("");
				}
			}
			else if (mb != null && mb.awoken)
			{
				if (mb.enabled) Call(mb, "OnDisable", null, false);
				mb.StopAllCoroutines();
			}
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (building || go.activeInHierarchy == was) return;
			bool now = !was;
			foreach (Component c in Tree(go.transform, now)) Enable(c, now);
		}
		static IEnumerable<Component> Tree(Transform t, bool activating)
		{
			List<Component> list = new List<Component>(t.go.components);
			foreach (Transform child in t.children.ToList())
				if (child.go.activeSelf) list.AddRange(Tree(child, activating));
			return list;
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (building || !b.go.activeInHierarchy) return;
			MonoBehaviour mb = b as MonoBehaviour;
			if (b.enabled) Enable(b, true);
			else if (mb != null && mb.awoken) Call(mb, "OnDisable", null, false);
		}

		internal static void ScheduleDestroy(Object o, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			// A GameObject takes its children and components down with it, and a component other
			// than a Transform is removed from its object. Anything else, a Transform included, is
			// only marked destroyed and stays in place. Unity refuses to destroy a Transform and
			// logs an error.
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.go);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
				if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
				go.destroyed = true;
				all.Remove(go);
			}
			else if (o is Component && !(o is Transform))
			{
				Component c = (Component)o;
				DestroyComponent(c, c.go.activeInHierarchy);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}
		static void DestroyComponent(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (active && mb.enabled) Call(mb, "OnDisable", null, false);
				Call(mb, "OnDestroy", null, false);
				mb.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		internal static void ScheduleInvoke(MonoBehaviour mb, string name, float t)
		{
			invokes.Add(Tuple.Create(mb, name, Time.time + t));
		}
		internal static void ScheduleEvent(Animator a, Animator.Event e)
		{
			animEvents.Add(Tuple.Create(a, e, (e.unscaled ? Time.unscaledTime : Time.time) + e.time));
		}
		internal static void CancelEvents(Animator a) { animEvents.RemoveAll(e => e.Item1 == a); }

		// Calls a script's method by name, as Unity calls messages; an IEnumerator result runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool message)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				IEnumerator routine = result as IEnumerator;
				// Any message that returns an IEnumerator starts a coroutine here, Update and the
				// other per-frame messages included, and each call starts a new one. Unity rejects
				// a coroutine Update with a script error.
				if (routine != null) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return true;
		}
		static MethodInfo Method(Type t, string name)
		{
			string key = t.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType)
				m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			methods[key] = m;
			return m;
		}
		static void LogException(Exception e)
		{
			Errors.Add(e.ToString());
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static bool Ready(Coroutine co)
		{
			if (co.done || co.fixedWait) return false;
			if (co.waitFor is WaitForSeconds) return Time.time >= co.resumeAt;
			if (co.waitFor is Coroutine) return ((Coroutine)co.waitFor).done;
			return frameCount > co.yieldFrame;
		}

		internal static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					LogException(e);
					moved = false;
					co.stack.Clear();
					co.stack.Push(top);
				}
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.done = true;
						co.owner.routines.Remove(co);
					}
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator)
				{
					co.stack.Push((IEnumerator)cur);
					continue;
				}
				co.waitFor = cur;
				co.fixedWait = cur is WaitForFixedUpdate;
				co.yieldFrame = frameCount;
				if (cur is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)cur).seconds;
				if (cur is Coroutine && ((Coroutine)cur).done) continue;
				return;
			}
		}

		// Instantiate: a deep copy of the hierarchy whose references into it point at the copies.
		internal static Object Clone(Object original, bool place = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			GameObject source = original as GameObject ?? ((Component)original).go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool was = building;
			building = true;
			GameObject copy = CopyTree(source.transform, map).go;
			foreach (KeyValuePair<Object, Object> p in map.ToList()) CopyFields(p.Key, p.Value, map);
			copy.name = source.name + "(Clone)";
			if (place)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			building = was;
			if (building) pending.AddRange(map.Values.OfType<Component>());
			else foreach (Component c in map.Values.OfType<Component>().ToList())
				if (c.go.activeInHierarchy) Enable(c, true);
			return map[original];
		}
		static Transform CopyTree(Transform t, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(t.go.name, t is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.tag = t.go.tag;
			go.layer = t.go.layer;
			go.activeSelf_ = t.go.activeSelf_;
			map[t.go] = go;
			map[t] = go.transform;
			foreach (Component c in t.go.components)
				if (!(c is Transform))
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = go;
					go.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in t.children)
			{
				Transform ct = CopyTree(child, map);
				ct.parent_ = go.transform;
				go.transform.children.Add(ct);
			}
			return go.transform;
		}
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			if (from is GameObject) return;
			bool engine = from.GetType().Assembly == typeof(EngineHost).Assembly;
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					// A script's field is copied as Unity serializes it; the engine's own keep all their state.
					if (!engine && ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						|| typeof(IDictionary).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(ArrayList))) continue;
					// Unity skips readonly fields and copies a plain class field by value, or not
					// at all when the class is not [Serializable]. Here a readonly field is set
					// too, and a plain object other than an array or generic list is shared by the
					// original and the copy.
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object n;
			if (o != null) return map.TryGetValue(o, out n) ? n : o;
			Array a = v as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			IList l = v as IList;
			if (l != null && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) copy.Add(Remap(x, map));
				return copy;
			}
			return v;
		}
	}
}
