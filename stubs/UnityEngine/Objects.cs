// Stand-in for the Unity engine: objects, components, coroutines and the frame loop that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";

		/// <summary>
		/// Only a GameObject is scheduled for removal here, and a component passed in is left in
		/// place, unlike Unity, which removes that component.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj is GameObject go)
				go.destroyAt = Math.Min(go.destroyAt, Engine.time + t);
		}

		public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

		/// <summary>
		/// The original is cast to GameObject, so passing a component throws here, while Unity
		/// copies that component's GameObject.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy(null);
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			Component[] found = Engine.Components().Where(type.IsInstanceOfType).ToArray();
			Object[] result = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return result;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal double destroyAt = double.MaxValue;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			return Attach((Component)Activator.CreateInstance(componentType));
		}

		Component Attach(Component component)
		{
			component.gameObject = this;
			component.state = 0;
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

		public T GetComponentInChildren<T>() where T : Component =>
			GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components.Skip(1))
				copy.Attach(component.Clone());
			foreach (Transform child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		/// <summary>
		/// Any tag string is accepted here, while Unity throws on a tag that is not defined.
		/// </summary>
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		internal int state;		// 0 new, 1 awake, 2 started

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
		internal virtual Component Clone() => (Component)MemberwiseClone();
		public override string ToString() => GetType().Name;
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		Transform m_Parent;
		internal List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 position
		{
			// Only the parent's position is added. Parent rotation and scale are ignored, unlike
			// Unity's transform hierarchy.
			get => m_Parent == null ? localPosition : m_Parent.position + localPosition;
			set => localPosition = m_Parent == null ? value : value - m_Parent.position;
		}

		public Transform parent
		{
			get => m_Parent;
			set
			{
				Vector3 world = position;
				m_Parent?.children.Remove(this);
				m_Parent = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public int childCount => children.Count;
		public Vector3 forward => rotation * Vector3.forward;
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
	}

	public class MonoBehaviour : Component
	{
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Engine.Step(coroutine);
			return coroutine;
		}

		public static void print(object message) => Debug.Log(message);

		// Unity's messages: the script's own methods, found by name; an exception is logged and the frame goes on.
		internal void Send(string message, params object[] args)
		{
			(Type, string) key = (GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo method))
				messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// The return value is dropped, so a Start written as an IEnumerator coroutine never
			// runs, unlike Unity, which starts it as a coroutine.
			try { method?.Invoke(this, args); }
			catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
		}
	}

	public class YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double wake;
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	// Not a Unity type: the host's side of the stand-in, what the Unity player does around the scripts.
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static double time;

		internal static IEnumerable<Component> Components() => objects.SelectMany(o => o.components).ToList();

		// Takes a GameObject and its children out of the scene, as a prefab asset that Instantiate copies.
		public static void Prefab(GameObject go)
		{
			objects.Remove(go);
			foreach (Transform child in go.transform.children)
				Prefab(child.gameObject);
		}

		// The mouse button goes down at this screen point in the next frame.
		public static void Click(int button, Vector3 position)
		{
			Input.down[button] = true;
			Input.mousePosition = position;
		}

		// Ends the scene: every object is destroyed and the clock starts again.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList())
				Kill(go);
			time = 0;
			touching.Clear();
			Array.Clear(Input.down);
		}

		public static void Frame(float dt)
		{
			time += dt;
			Time.deltaTime = dt;
			// Awake and OnEnable come in the next frame after a component is made, not at once as
			// in Unity's Instantiate and AddComponent.
			List<MonoBehaviour> fresh = Components().OfType<MonoBehaviour>().Where(c => c.state == 0).ToList();
			foreach (MonoBehaviour script in fresh)
			{
				script.state = 1;
				script.Send("Awake");
				script.Send("OnEnable");
			}
			foreach (MonoBehaviour script in fresh)
			{
				script.state = 2;
				script.Send("Start");
			}
			Triggers();
			foreach (MonoBehaviour script in Components().OfType<MonoBehaviour>().Where(c => c.state == 2))
				script.Send("Update");
			foreach (Coroutine coroutine in coroutines.Where(c => c.wake <= time).ToList())
				Step(coroutine);
			Array.Clear(Input.down);
			foreach (GameObject go in objects.Where(o => o.destroyAt <= time).ToList())
				Kill(go);
		}

		internal static void Step(Coroutine coroutine)
		{
			coroutines.Remove(coroutine);
			if (!coroutine.routine.MoveNext())
				return;
			coroutine.wake = time + (coroutine.routine.Current is WaitForSeconds wait ? wait.m_Seconds : 1e-6);
			coroutines.Add(coroutine);
		}

		static void Triggers()
		{
			List<Collider> colliders = Components().OfType<Collider>().ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in colliders.Where(c => c.isTrigger))
			{
				Bounds box = a.bounds;
				foreach (Collider b in colliders)
					if (a.gameObject != b.gameObject && (a.GetComponent<Rigidbody>() ?? b.GetComponent<Rigidbody>()) != null && box.Intersects(b.bounds))
						now.Add((a, b));
			}
			// Only entering is reported: no OnTriggerStay or OnTriggerExit is sent, unlike Unity.
			foreach ((Collider a, Collider b) in now.Except(touching))
			{
				foreach (MonoBehaviour script in a.gameObject.GetComponents<MonoBehaviour>())
					script.Send("OnTriggerEnter", b);
				foreach (MonoBehaviour script in b.gameObject.GetComponents<MonoBehaviour>())
					script.Send("OnTriggerEnter", a);
			}
			touching = now;
		}

		static void Kill(GameObject go)
		{
			if (!objects.Remove(go))
				return;
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
			{
				script.Send("OnDisable");
				script.Send("OnDestroy");
			}
			coroutines.RemoveAll(c => c.owner.gameObject == go);
			foreach (Transform child in go.transform.children.ToList())
				Kill(child.gameObject);
		}
	}
}
