// Part of a stand-in for the Unity engine (not Unity): the host's side, what the engine itself does
// for a running game. Not Unity API: the frame loop, input from outside, the scene loader and what
// was logged and drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public class Drawing
		{
			public Rect rect;
			public Texture texture;
			public Color color;
			public string text;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> _doomed = new List<Object>();
		static readonly List<Event> _events = new List<Event>();
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();
		internal static bool inFrame;
		internal static int frameCount;
		internal static double now;
		static double _levelLoaded;
		internal static string levelToLoad;

		public static bool isWebPlayer;
		public static bool isEditor;
		/// <summary>Builds a scene by name, for Application.LoadLevel.</summary>
		public static Action<string> LoadScene;
		/// <summary>Debug.Log lines and the engine calls with no other visible effect.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>What the last OnGUI pass drew.</summary>
		public static readonly List<Drawing> Drawn = new List<Drawing>();

		public static Vector3 mousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		/// <summary>A key or mouse button goes down for the next frame.</summary>
		public static void Press(KeyCode key)
		{
			Input.held.Add(key);
			Input.down.Add(key);
			Queue(key, true);
		}

		public static void Release(KeyCode key)
		{
			Input.held.Remove(key);
			Input.up.Add(key);
			Queue(key, false);
		}

		static void Queue(KeyCode key, bool down)
		{
			if (key >= KeyCode.Mouse0) {
				_events.Add(new Event { type = down ? EventType.mouseDown : EventType.mouseUp, button = key - KeyCode.Mouse0 });
			}
			else if (key != KeyCode.LeftShift && key != KeyCode.RightShift) {
				_events.Add(new Event { type = down ? EventType.KeyDown : EventType.KeyUp, keyCode = key });
			}
		}

		public static void Run(float seconds)
		{
			double end = now + seconds - 1e-6;
			while (now < end) {
				Frame();
			}
		}

		public static void Frame(float deltaTime = 0.02f)
		{
			inFrame = true;
			frameCount++;
			now += deltaTime;
			Time.time = (float)now;
			Time.deltaTime = deltaTime;
			Time.timeSinceLevelLoad = (float)(now - _levelLoaded);
			foreach (GameObject go in Roots()) {
				AwakeTree(go);
			}
			foreach (MonoBehaviour mb in Behaviours(false)) {
				if (!mb.started && mb.awoken && mb.enabled && Live(mb)) {
					mb.started = true;
					Call(mb, "Start", null);
				}
			}
			// FixedUpdate runs exactly once per frame here, whatever deltaTime is, unlike Unity,
			// which runs it zero or more times per frame at its fixed timestep.
			Broadcast("FixedUpdate");
			Step(deltaTime);
			Broadcast("Update");
			foreach (MonoBehaviour mb in Behaviours(false)) {
				if (Live(mb)) {
					mb.Resume();
				}
			}
			foreach (Animation a in Active<Animation>()) {
				a.Advance(deltaTime);
			}
			foreach (AudioSource s in Active<AudioSource>()) {
				s.Advance(deltaTime);
			}
			bool shift = Input.held.Contains(KeyCode.LeftShift) || Input.held.Contains(KeyCode.RightShift);
			foreach (Event e in _events.Concat(new[] { new Event { type = EventType.Repaint } }).ToList()) {
				e.shift = shift;
				Event.current = e;
				GUI.color = Color.white;
				Drawn.Clear();
				Broadcast("OnGUI");
			}
			_events.Clear();
			Reap();
			if (levelToLoad != null) {
				string level = levelToLoad;
				levelToLoad = null;
				foreach (GameObject go in Roots().Where(go => !go.kept)) {
					DestroyTree(go);
				}
				_touching.Clear();
				Application.loadedLevelName = level;
				_levelLoaded = now;
				Time.timeSinceLevelLoad = 0;
				inFrame = false;
				if (LoadScene != null) {
					LoadScene(level);
				}
			}
			Input.down.Clear();
			Input.up.Clear();
			inFrame = false;
		}

		/// <summary>An empty scene, time 0, no input, no PlayerPrefs, default quality.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			_doomed.Clear();
			_events.Clear();
			_touching.Clear();
			now = _levelLoaded = 0;
			frameCount = 0;
			levelToLoad = null;
			Time.time = Time.deltaTime = Time.timeSinceLevelLoad = 0;
			Application.loadedLevelName = "";
			Input.held.Clear();
			Input.down.Clear();
			Input.up.Clear();
			Input.axes.Clear();
			Input.mousePosition = Vector3.zero;
			PlayerPrefs.values.Clear();
			QualitySettings.SetQualityLevel(QualitySettings.defaultLevel);
			AudioListener.volume = 1;
			Screen.SetResolution(1024, 768, false);
			Screen.lockCursor = false;
			Screen.showCursor = true;
			isWebPlayer = isEditor = false;
			Log.Clear();
			Drawn.Clear();
		}

		internal static void Write(string line)
		{
			Log.Add(line);
			Console.WriteLine(line);
		}

		internal static void Report(string where, Exception e)
		{
			Write("Exception in " + where + ": " + e.Message);
			Console.Error.WriteLine(e);
		}

		static IEnumerable<GameObject> Roots() { return objects.Where(go => go.transform.parent == null).ToList(); }

		static bool Live(Component c) { return !c.destroyed && c.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours(bool started)
		{
			return objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(mb => !started || mb.started).ToList();
		}

		static IEnumerable<T> Active<T>() where T : Component
		{
			return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();
		}

		internal static IEnumerable<Collider> Colliders()
		{
			return Active<Collider>().Where(c => c.enabled && !c.destroyed);
		}

		/// <summary>Calls the message on every started, enabled behaviour of an active object.</summary>
		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Behaviours(true)) {
				if (mb.enabled && Live(mb)) {
					Call(mb, message, null);
				}
			}
		}

		internal static void AwakeTree(GameObject go)
		{
			if (!go.activeInHierarchy) {
				return;
			}
			foreach (Component c in go.components.Where(c => !c.awoken).ToList()) {
				Awake(c);
			}
			foreach (Transform child in go.transform.children.ToList()) {
				AwakeTree(child.gameObject);
			}
		}

		internal static void Awake(Component c)
		{
			c.awoken = true;
			Animation a = c as Animation;
			if (a != null && a.playAutomatically) {
				a.Play();
			}
			if (c is MonoBehaviour) {
				Call((MonoBehaviour)c, "Awake", null);
			}
		}

		/// <summary>Found by name on the type and its base types, private or public.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (!_methods.ContainsKey(key)) {
				MethodInfo found = null;
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				_methods[key] = found;
			}
			return _methods[key];
		}

		internal static void Call(MonoBehaviour mb, string message, object argument)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m == null) {
				return;
			}
			try {
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e) {
				Report(mb.GetType().Name + "." + message, e.InnerException);
			}
		}

		/// <summary>Calls the message on each script of the object.</summary>
		internal static void Send(GameObject go, string message, object argument)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) {
				if (!mb.destroyed) {
					Call(mb, message, argument);
				}
			}
		}

		/// <summary>
		/// Physics: bodies fall and move, then overlapping boxes with a body among them get trigger
		/// messages (a trigger among them) or OnCollisionEnter (both solid).
		/// </summary>
		static void Step(float deltaTime)
		{
			foreach (Rigidbody body in Active<Rigidbody>().Where(b => !b.isKinematic)) {
				if (body.useGravity) {
					body.velocity += Physics.gravity * deltaTime;
				}
				body.transform.position += body.velocity * deltaTime;
			}
			// Overlapping solid bodies are only reported, never pushed apart, unlike Unity's
			// physics, which resolves the contact.
			List<Collider> colliders = Colliders().ToList();
			var touching = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || (a.rigidbody == null && b.rigidbody == null) || !a.bounds.Intersects(b.bounds)) {
						continue;
					}
					var pair = Tuple.Create(a, b);
					touching.Add(pair);
					bool trigger = a.isTrigger || b.isTrigger;
					if (!_touching.Contains(pair)) {
						// OnCollisionEnter gets the other Collider here, unlike Unity, which
						// passes a Collision.
						Send(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", b);
						Send(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", a);
					}
					else if (trigger) {
						// Only pairs with a trigger get Stay or Exit messages; solid pairs get no
						// OnCollisionStay or OnCollisionExit, unlike Unity.
						Send(a.gameObject, "OnTriggerStay", b);
						Send(b.gameObject, "OnTriggerStay", a);
					}
				}
			}
			foreach (var pair in _touching.Where(p => !touching.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger))) {
				if (Live(pair.Item1) && Live(pair.Item2)) {
					Send(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
					Send(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
				}
			}
			_touching = touching;
		}

		internal static void Doom(Object obj)
		{
			if (obj) {
				_doomed.Add(obj);
			}
		}

		/// <summary>Destroyed objects go, with OnDestroy.</summary>
		static void Reap()
		{
			while (_doomed.Count > 0) {
				Object o = _doomed[0];
				_doomed.RemoveAt(0);
				if (o is GameObject) {
					DestroyTree((GameObject)o);
				}
				else if (o) {
					DestroyComponent((Component)o);
				}
			}
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) {
				return;
			}
			foreach (Transform child in go.transform.children.ToList()) {
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go.components.ToList()) {
				DestroyComponent(c);
			}
			go.destroyed = true;
			go.transform.SetParent(null);
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				mb.routines.Clear();
				if (mb.awoken) {
					Call(mb, "OnDestroy", null);
				}
			}
			c.destroyed = true;
			if (!(c is Transform)) {
				c.gameObject.components.Remove(c);
			}
		}
	}
}
