// Stand-in for the engine's player loop: levels, waking objects, Instantiate, messages, coroutines, destroys.
// Written for this project; the host registers its levels here and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForFixedUpdate : YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float resumeAt;
		internal bool done;
	}

	public static class Engine
	{
		/// <summary>
		/// Unity's deltaTime follows real frame time. Here every frame lasts exactly 1/60 s before
		/// timeScale, so Run(1) steps 60 frames.
		/// </summary>
		public const float FrameStep = 1f / 60f;
		static List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building;
		static object pendingLevel;
		static float fixedTime;

		public static int LoadedLevel { get; private set; }
		internal static int Frame { get; private set; }
		public static string LoadedLevelName { get { return levels[LoadedLevel].Key; } }
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		public static void AddLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }

		// Takes an object that a level builder made out of the running level: it stays asleep, a source for Instantiate.
		public static GameObject Prefab(GameObject go)
		{
			go.isPrefab = true;
			objects.Remove(go);
			foreach (Transform child in go.transform) Prefab(child.gameObject);
			return go;
		}

		// Destroys every object and sets the clock, input and GUI back to their start; stored settings stay.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); destroys.Clear();
			pendingLevel = null;
			Time.Reset();
			fixedTime = 0;
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
		}

		public static void LoadLevel(object level) { pendingLevel = level; }

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameStep);
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Step()
		{
			if (pendingLevel != null) LoadPending();
			Frame++;
			Input.BeginFrame();
			Time.deltaTime = FrameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts();
			if (Time.fixedDeltaTime > 0 && Time.timeScale > 0) {
				float dt = Time.deltaTime;
				while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
					fixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					Send("FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
					foreach (Coroutine co in coroutines.ToArray()) if (co.wait is WaitForFixedUpdate) Resume(co);
				}
				Time.deltaTime = dt;
			}
			else fixedTime = Time.time;
			Send("Update");
			// A coroutine started in Start or Update this frame that yields null is resumed in
			// this same pass, where Unity would wait for the next frame.
			foreach (Coroutine co in coroutines.ToArray()) if (Ready(co)) Resume(co);
			foreach (GameObject go in objects.ToArray()) {
				if (!go.active) continue;
				foreach (Component c in go.components.ToArray()) {
					if (c is Animation && ((Animation)c).enabled) ((Animation)c).Advance(Time.deltaTime);
					else if (c is ParticleEmitter) ((ParticleEmitter)c).Advance(Time.deltaTime);
				}
			}
			// Unity sends LateUpdate after Update and animation, but this loop does not send it.
			GUI.BeginFrame();
			// Unity calls OnGUI several times a frame, once per GUI event. Here each live script
			// gets one call.
			Send("OnGUI");
			GUI.EndFrame();
			Gizmos.lines.Clear();
			// Unity calls OnDrawGizmos only in the editor while drawing the Scene view. Here it
			// goes to live scripts every frame.
			Send("OnDrawGizmos");
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (d.Value <= Time.time + 1e-5f) {
					destroys.Remove(d);
					DestroyNow(d.Key);
				}
			coroutines.RemoveAll(co => co.done);
			Input.EndFrame();
			if (pendingLevel != null) LoadPending();
		}

		static void LoadPending()
		{
			object level = pendingLevel;
			pendingLevel = null;
			int index = level is int ? (int)level : levels.FindIndex(l => l.Key == (string)level);
			if (index < 0 || index >= levels.Count) {
				Debug.LogError("Level '" + level + "' couldn't be loaded");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			LoadedLevel = index;
			Debug.Log("Loaded level " + levels[index].Key);
			Build(levels[index].Value);
		}

		// Runs a builder as a level loads: the objects get their fields first, then all of them wake.
		public static void Build(Action build)
		{
			building = true;
			int first = objects.Count;
			try { build(); }
			finally { building = false; }
			foreach (GameObject go in objects.GetRange(first, objects.Count - first)) WakeObject(go);
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Woken(Component c)
		{
			if (!building && !c.gameObject.isPrefab && c.gameObject.active) Wake(c);
		}
		internal static void WakeObject(GameObject go)
		{
			if (building || go.isPrefab || !go.active) return;
			foreach (Component c in go.components.ToArray()) if (!c.awoken && !c.destroyed) Wake(c);
		}
		static void Wake(Component c)
		{
			c.awoken = true;
			// Unity follows Awake with OnEnable. This stub calls only Awake, and for an Animation
			// it plays the default clip.
			if (c is MonoBehaviour) Call(c, "Awake", null, false);
			else if (c is Animation) ((Animation)c).AutoPlay();
		}

		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CloneTree(source, null, map, made);
			copy.name = source.name + "(Clone)";
			foreach (Object o in map.Values) if (o is Component) Remap(o, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (GameObject go in made) WakeObject(go);
			return copy;
		}
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(source.name, true);
			go.tag = source.tag; go.layer = source.layer; go.selfActive = source.selfActive;
			map[source] = go;
			foreach (Component c in source.components) {
				if (c.destroyed) continue;
				Component nc = (Component)c.CloneRaw();
				nc.gameObject = go;
				nc.OnCloned();
				go.components.Add(nc);
				if (nc is Transform) go.SetTransform((Transform)nc);
				map[c] = nc;
			}
			go.transform.SetParentLocal(parent);
			Register(go);
			made.Add(go);
			foreach (Transform child in source.transform) CloneTree(child.gameObject, go.transform, map, made);
			return go;
		}
		static void Remap(Object o, Dictionary<Object, Object> map)
		{
			for (Type t = o.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(o);
					if (v is Object && map.ContainsKey((Object)v)) f.SetValue(o, map[(Object)v]);
					else if (v is Object[]) {
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) {
							Object e = a.GetValue(i) as Object;
							if (!ReferenceEquals(e, null) && map.ContainsKey(e)) a.SetValue(map[e], i);
						}
						f.SetValue(o, a);
					}
				}
		}

		internal static void QueueDestroy(Object obj, float when) { destroys.Add(new KeyValuePair<Object, float>(obj, when)); }

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.destroyed = true;
				DestroyNow(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null) {
				if (comp is Behaviour) ((Behaviour)comp).Disabled();
				if (comp is Transform && !comp.gameObject.destroyed) { DestroyNow(comp.gameObject); return; }
				if (comp is Transform) comp.transform.SetParentLocal(null);
				comp.gameObject.components.Remove(comp);
			}
			obj.destroyed = true;
		}

		static bool Live(Component c)
		{
			return !c.destroyed && c.awoken && c.gameObject.active && !c.gameObject.isPrefab;
		}

		static void RunStarts()
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray()) {
					Behaviour b = c as MonoBehaviour;
					if (b == null || b.started || !b.enabled || !Live(b)) continue;
					b.started = true;
					object r = Call(b, "Start", null, false);
					if (r is IEnumerator) StartCoroutine((MonoBehaviour)b, (IEnumerator)r);
				}
		}

		static void Send(string message)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.started && b.enabled && Live(b)) Call(b, message, null, false);
				}
		}

		// Sends a message to a component: the method of that name on its class or a base, private or not.
		// What it throws is logged as an error, and the frame goes on.
		internal static object Call(Component c, string name, object arg, bool withArg)
		{
			string key = c.GetType().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = c.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				methods[key] = m;
			}
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : new object[0];
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		static bool Ready(Coroutine co)
		{
			if (co.done) return false;
			if (co.owner.destroyed || !co.owner.gameObject.active) { co.done = true; return false; }
			object w = co.wait;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
			if (w is WaitForFixedUpdate) return false;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) { ((WWW)w).Wait(); return true; }
			return true;
		}

		static void Resume(Coroutine co)
		{
			if (co.done) return;
			bool more = false;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); }	// the coroutine ends
			if (!more) {
				co.done = true;
				foreach (Coroutine waiting in coroutines.ToArray())
					if (waiting.wait == co && Ready(waiting)) Resume(waiting);
				return;
			}
			co.wait = co.routine.Current;
			if (co.wait is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)co.wait).seconds;
		}
	}
}
