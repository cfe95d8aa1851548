// Stand-in for the Unity engine's object model: objects, components, the transform tree, the life
// cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), messages and coroutines. The example
// host and the tests run frames through Engine.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public string name { get { return _name; } set { _name = value ?? ""; } }

		static bool IsNull(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			Engine.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Component c) c.DestroyComponent();
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = (T)Engine.Clone(original);
			GameObject go = copy as GameObject ?? (copy as Component).gameObject;
			go.transform.position = position;
			go.transform.rotation = rotation;
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keep;
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			AddComponentInternal(typeof(RectTransform));
			Engine.roots.Add(this);
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset || !activeSelfValue) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (!was && now && !Engine.Deferred) Engine.Activate(this);
			else if (was && !now) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = AddComponentInternal(type);
			if (activeInHierarchy && !Engine.Deferred) Engine.Awaken(c);
			return c;
		}

		internal Component AddComponentInternal(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			c.name = name;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed) Engine.Invoke(mb, methodName, value);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		internal void DestroyTree()
		{
			if (destroyed) return;
			Transform tr = transform;
			foreach (Transform child in tr.children.ToArray()) child.gameObject.DestroyTree();
			bool was = activeInHierarchy;
			foreach (Component c in components.ToArray()) if (c != tr) c.DestroyComponent(was);
			destroyed = true;
			tr.SetParent(null);
			Engine.roots.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }

		internal void DestroyComponent(bool wasActive = true)
		{
			if (destroyed) return;
			if (this is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				if (awoken && wasActive && go.activeInHierarchy)
				{
					if (mb.enabled) Engine.Invoke(mb, "OnDisable", null);
				}
				if (awoken) Engine.Invoke(mb, "OnDestroy", null);
			}
			destroyed = true;
			go.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && awoken && go.activeInHierarchy)
					Engine.Invoke(mb, value ? "OnEnable" : "OnDisable", null);
			}
		}
		public bool isActiveAndEnabled { get { return enabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(Coroutine co) { if (co != null) { co.done = true; coroutines.Remove(co); } }
		public void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToArray()) co.done = true; coroutines.Clear(); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		float waitUntil = -1f;
		object waitFor;
		/// <summary>The frame it last ran in: a coroutine goes on at most once a frame, and not in the frame it started.</summary>
		internal int frame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Waiting
		{
			get
			{
				if (waitUntil >= 0f && Time.time < waitUntil - 0.00001f) return true;
				if (waitFor is AsyncOperation op) return !op.isDone;
				if (waitFor is Coroutine co) return !co.done;
				return false;
			}
		}

		internal void Step()
		{
			frame = Engine.frameCount;
			waitUntil = -1f;
			waitFor = null;
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				else waitFor = y;
				return;
			}
			done = true;
			owner.coroutines.Remove(this);
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order = 0) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	/// <summary>
	/// The frame loop the engine would run. RunFrame starts what has not started, updates what is
	/// active and enabled, resumes coroutines, then destroys what was destroyed and loads a scene
	/// asked for during the frame.
	/// </summary>
	public static partial class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static int frameCount { get; private set; }

		/// <summary>The object and everything under it, parents first (a list made at once).</summary>
		internal static IEnumerable<GameObject> Tree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(go, list, false);
			return list;
		}

		/// <summary>Adds go and its tree; activeOnly leaves out what is not active in the hierarchy (an inactive object's whole tree).</summary>
		static void AddTree(GameObject go, List<GameObject> list, bool activeOnly)
		{
			if (activeOnly && (!go.activeSelfValue || go.destroyed)) return;
			list.Add(go);
			foreach (Transform child in go.transform.children)
				AddTree(child.gameObject, list, activeOnly);
		}

		internal static List<GameObject> AllGameObjects(bool activeOnly = false)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject r in roots.ToArray())
				if (!r.isAsset && !r.destroyed) AddTree(r, list, activeOnly);
			list.RemoveAll(g => g.destroyed);
			return list;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) break;
			}
			methods[(type, name)] = m;
			return m;
		}

		internal static object Invoke(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			if (c is MonoBehaviour mb)
			{
				Invoke(mb, "Awake", null);
				if (!mb.destroyed && mb.enabled && mb.go.activeInHierarchy) Invoke(mb, "OnEnable", null);
			}
		}

		/// <summary>Awake, in tree order, every component of an object that has just become active.</summary>
		internal static void Activate(GameObject go)
		{
			foreach (GameObject g in Tree(go).ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!c.awoken) Awaken(c);
					else if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Invoke(mb, "OnEnable", null);
				}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject g in Tree(go).ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken)
					{
						mb.StopAllCoroutines();
						if (mb.enabled) Invoke(mb, "OnDisable", null);
					}
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return AllGameObjects(true).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().ToList();
		}

		public static void RunFrame()
		{
			frameCount++;
			Time.Advance();
			foreach (MonoBehaviour mb in Live())
				if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy)
				{
					mb.started = true;
					Invoke(mb, "Start", null);
				}
			foreach (MonoBehaviour mb in Live())
				if (mb.started && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy) Invoke(mb, "Update", null);
			foreach (GameObject g in AllGameObjects(true))
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
					foreach (Coroutine co in mb.coroutines.ToArray())
						if (!co.done && !mb.destroyed && g.activeInHierarchy && co.frame != frameCount && !co.Waiting) co.Step();
			EndOfFrame();
			Input.EndFrame();
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

		internal static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in list) Object.DestroyImmediate(o);
			}
			SceneManagement.SceneManager.LoadPending();
		}

		/// <summary>Forgets every object and setting of a run, so that a test starts as a new process would.</summary>
		public static void Reset()
		{
			// Every object of the run, components too, so that a static holding one (a manager's single) reads null.
			foreach (GameObject g in roots.ToArray().SelectMany(Tree).ToArray())
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			roots.Clear();
			destroyQueue.Clear();
			frameCount = 0;
			Time.Reset();
			Input.EndFrame();
			SceneManagement.SceneManager.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Social.Reset();
		}

		/// <summary>
		/// Instantiate: a deep copy of the object tree; fields that point inside the copied tree point
		/// at the copies. The copy is a scene object and wakes if active.
		/// </summary>
		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) Prefab.CopyFields(pair.Key, pair.Value, map);
			Transform tr = (Transform)map[src.transform];
			tr.localPosition = src.transform.localPosition;
			tr.localScale = src.transform.localScale;
			tr.localRotation = src.transform.localRotation;
			if (copy.activeInHierarchy) Activate(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(src.name);
			copy.activeSelfValue = src.activeSelfValue;
			copy.tag = src.tag;
			copy.layer = src.layer;
			map[src] = copy;
			map[src.transform] = copy.transform;
			((RectTransform)copy.transform).CopyFrom(src.transform);
			foreach (Component c in src.components.Skip(1))
			{
				Component cc = copy.AddComponentInternal(c.GetType());
				map[c] = cc;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cg = CopyTree(child.gameObject, map);
				cg.transform.SetParent(copy.transform, false);
			}
			return copy;
		}
	}
}
