// Part of a stand-in for the Unity engine (not Unity): objects, components, transforms and
// behaviours, with Instantiate, Destroy and the lookups that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		/// <summary>A destroyed object equals null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b) {
				return !a && !b;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>Goes at the end of the frame; a GameObject takes its children with it.</summary>
		public static void Destroy(Object obj) { Host.Doom(obj); }

		public static void DontDestroyOnLoad(Object target) { Root(target).kept = true; }

		static GameObject Root(Object o)
		{
			Transform t = (o is GameObject ? (GameObject)o : ((Component)o).gameObject).transform;
			while (t.parent != null) {
				t = t.parent;
			}
			return t.gameObject;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.objects) {
				if (go.activeInHierarchy) {
					if (type == typeof(GameObject)) {
						return go;
					}
					Component c = go.GetComponent(type);
					if (c != null) {
						return c;
					}
				}
			}
			return null;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, null, copies);
			foreach (var pair in copies) {
				if (pair.Value is MonoBehaviour) {
					Remap(pair.Value, copies);
				}
			}
			copy.name = source.name + "(Clone)";
			if (position.HasValue) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			// The copy is always active here, unlike Unity, where a copy of an inactive object
			// stays inactive.
			copy.activeSelf = true;
			Host.AwakeTree(copy);
			return copies[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copies[source] = copy;
			copy.activeSelf = source.activeSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			Transform t = copy.transform;
			copies[source.transform] = t;
			t.SetParent(parent);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform))) {
				Component clone;
				if (c is MonoBehaviour) {
					clone = (Component)Activator.CreateInstance(c.GetType(), true);
					// Only public fields are copied, and by reference, so lists and arrays other
					// than object arrays stay shared with the original; Unity copies serialized
					// fields, private ones marked SerializeField too, into new instances.
					foreach (FieldInfo f in PublicFields(c)) {
						f.SetValue(clone, f.GetValue(c));
					}
					((Behaviour)clone).enabled = ((Behaviour)c).enabled;
				}
				else {
					clone = c.CloneComponent();
				}
				clone.gameObject = copy;
				copy.components.Add(clone);
				copies[c] = clone;
			}
			foreach (Transform child in source.transform.children) {
				Copy(child.gameObject, t, copies);
			}
			return copy;
		}

		static IEnumerable<FieldInfo> PublicFields(object o)
		{
			return o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType));
		}

		/// <summary>References into the copied hierarchy point at the copies.</summary>
		static void Remap(object clone, Dictionary<Object, Object> copies)
		{
			foreach (FieldInfo f in PublicFields(clone)) {
				object value = f.GetValue(clone);
				Object o = value as Object;
				if (!ReferenceEquals(o, null) && copies.ContainsKey(o)) {
					f.SetValue(clone, copies[o]);
				}
				else if (value is Object[]) {
					Array items = (Array)((Array)value).Clone();
					for (int i = 0; i < items.Length; i++) {
						Object item = items.GetValue(i) as Object;
						if (!ReferenceEquals(item, null) && copies.ContainsKey(item)) {
							items.SetValue(copies[item], i);
						}
					}
					f.SetValue(clone, items);
				}
			}
		}

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool kept;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Host.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Sets this object and all its children active or inactive; deactivating calls OnDisable.</summary>
		public void SetActiveRecursively(bool state)
		{
			if (!state) {
				foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>().Where(mb => mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy)) {
					Host.Call(mb, "OnDisable", null);
				}
			}
			// Activating never calls OnEnable here, unlike Unity.
			SetActive(state);
			Host.AwakeTree(this);
		}

		/// <summary>Deactivating stops the coroutines and the animations.</summary>
		void SetActive(bool state)
		{
			activeSelf = state;
			if (!state) {
				foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>()) {
					mb.routines.Clear();
				}
				foreach (Animation a in components.OfType<Animation>()) {
					a.Stop();
				}
			}
			foreach (Transform child in transform.children) {
				child.gameObject.SetActive(state);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>What the type's RequireComponent attributes name comes first.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.m_Type0) == null) {
					AddComponent(r.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			// Outside a frame, Awake waits for the next Host.Frame here, unlike Unity, which calls
			// it during AddComponent on an active object.
			if (Host.inFrame && activeInHierarchy) {
				Host.Awake(c);
			}
			return c;
		}

		internal Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>This object, then its active children.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T found = GetComponent<T>();
			foreach (Transform child in transform.children) {
				if (found == null && child.gameObject.activeSelf) {
					found = child.gameObject.GetComponentInChildren<T>();
				}
			}
			return found;
		}

		/// <summary>This object and all its children, inactive ones too.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			// Unity's form without arguments leaves inactive objects out.
			var found = components.OfType<T>().Where(c => !c.destroyed).ToList();
			foreach (Transform child in transform.children) {
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>The oldest active object of that name.</summary>
		public static GameObject Find(string name) { return Host.objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

		public Animation animation { get { return gameObject.animation; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }

		internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled calls no OnEnable or OnDisable here, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Routine> routines = new List<Routine>();

		internal class Routine
		{
			public IEnumerator body;
			public string name;
			public double wake;
			public int frame;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName);
			return Run((IEnumerator)m.Invoke(this, null), methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }

		/// <summary>Stops the coroutines started by that name.</summary>
		public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.name == methodName); }

		Coroutine Run(IEnumerator body, string name)
		{
			Routine r = new Routine { body = body, name = name };
			routines.Add(r);
			Step(r);
			return new Coroutine();
		}

		/// <summary>Runs to the next yield: null waits a frame, WaitForSeconds until Time.time has moved on.</summary>
		void Step(Routine r)
		{
			r.frame = Host.frameCount;
			bool more;
			try {
				more = r.body.MoveNext();
			}
			catch (Exception e) {
				Host.Report(GetType().Name + " coroutine", e);
				more = false;
			}
			if (!more) {
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// A yielded Coroutine waits one frame here, unlike Unity, which waits until that
			// coroutine ends; any other yield value but WaitForSeconds also waits one frame.
			r.wake = wait != null ? Host.now + wait.seconds : 0;
		}

		internal void Resume()
		{
			foreach (Routine r in routines.ToList()) {
				if (routines.Contains(r) && r.frame != Host.frameCount && r.wake <= Host.now + 1e-5) {
					Step(r);
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>Setting it keeps the world pose.</summary>
		public Transform parent
		{
			get { return _parent; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParent(Transform value)
		{
			if (_parent != null) {
				_parent.children.Remove(this);
			}
			_parent = value;
			if (value != null) {
				value.children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
			set { localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Matrix4x4 localToWorldMatrix
		{
			get {
				Matrix4x4 local = Matrix4x4.LocalToParent(localPosition, localRotation, localScale);
				return _parent == null ? local : _parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get {
				Matrix4x4 local = Matrix4x4.ParentToLocal(localPosition, localRotation, localScale);
				return _parent == null ? local : local * _parent.worldToLocalMatrix;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

		public void LookAt(Vector3 worldPosition)
		{
			if ((worldPosition - position).sqrMagnitude > 1e-10f) {
				rotation = Quaternion.LookRotation(worldPosition - position);
			}
		}

		/// <summary>A child by name, or a path of names joined with '/'.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t == null ? null : t.children.FirstOrDefault(c => c.name == part);
			}
			return t;
		}

		internal override Component CloneComponent() { throw new InvalidOperationException(); }
	}
}
