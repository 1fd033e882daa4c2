/*
 * Stand-in for the game engine, which is the host of the game's scripts and is not rebuilt here:
 * objects, components and the frame loop, with only the members the scripts call. Engine is the
 * host's side: the scenes and their builders, starting the first scene and stepping one frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal virtual bool Dead => false;

		static bool Gone(Object o) => o is null || o.Dead;

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Only a GameObject can be destroyed in this stub, and the destroy waits for the end of
		/// the frame. Unity's Destroy also takes a component or another object.
		/// </summary>
		public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);

		public static void DontDestroyOnLoad(Component target) => target.gameObject.kept = true;

		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			// Only the components are copied, shallowly, and never the children. Unity's
			// Instantiate clones the whole hierarchy with its children.
			foreach (Component component in original.components)
			{
				copy.Add(component.CopyFor(copy));
			}
			return copy;
		}

		/// <summary>
		/// Filters on each object's own activeSelf, so a child of an inactive parent is still
		/// found. Unity skips objects that are not active in the hierarchy.
		/// </summary>
		public static T[] FindObjectsOfType<T>() => Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();

		public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal bool dead;
		internal bool kept;
		internal readonly List<Component> components = new List<Component>();

		/// <summary>An asset (a prefab) is kept out of the scene; Instantiate puts copies in it.</summary>
		public GameObject(string name, bool asset = false)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			if (!asset)
			{
				Engine.objects.Add(this);
			}
		}

		internal override bool Dead => dead;

		public void SetActive(bool value) => activeSelf = value;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			Add(component);
			return component;
		}

		internal void Add(Component component)
		{
			// Awake runs here even on an inactive object. Unity waits until the object is
			// activated.
			components.Add(component);
			(component as MonoBehaviour)?.Call("Awake");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		internal override bool Dead => gameObject.dead;

		internal Component CopyFor(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			if (copy is MonoBehaviour script)
			{
				script.started = false;
			}
			return copy;
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		/// <summary>This object's components and its active children's, depth first.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			IEnumerable<T> found = gameObject.components.OfType<T>();
			foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf))
			{
				found = found.Concat(child.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}
	}

	public class Transform : Component
	{
		Vector3 localPosition;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Quaternion rotation;

		/// <summary>Children follow their parent's position; rotations are not inherited.</summary>
		public Vector3 position
		{
			get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform is null ? value : value - parentTransform.position;
		}

		public Vector3 up => rotation * Vector3.up;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 keep = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = keep;
			}
		}

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal void Call(string method, params object[] args)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.pending.Add(new Engine.Pending { owner = this, method = methodName, time = Time.time + time, frame = Engine.frame });
		}

		/// <summary>Runs the routine to its first yield now; it goes on in a later frame.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
				Engine.pending.Add(new Engine.Pending { owner = this, routine = routine, time = Time.time + wait, frame = Engine.frame });
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>The host's side of the engine.</summary>
	public static class Engine
	{
		internal class Pending
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string method;
			public float time;
			public int frame;
		}

		public static readonly List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroyed = new List<GameObject>();
		internal static readonly List<Pending> pending = new List<Pending>();
		internal static int frame;
		internal static int loaded;
		internal static int next = -1;

		/// <summary>Ends whatever ran before and builds the first scene, as the engine does at launch.</summary>
		public static void Start()
		{
			objects.ToList().ForEach(Kill);
			pending.Clear();
			destroyed.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			Input.touches = new Touch[0];
			next = -1;
			Load(0, false);
		}

		/// <summary>One frame: Start of new scripts, Update of all, coroutines and Invokes, destroys, a scene load.</summary>
		public static void Frame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour script in Live().Where(s => !s.started))
			{
				script.started = true;
				script.Call("Start");
			}
			foreach (MonoBehaviour script in Live().Where(s => s.started))
			{
				script.Call("Update");
			}
			foreach (Pending item in pending.ToList())
			{
				if (item.owner.Dead)
				{
					pending.Remove(item);
				}
				else if (item.frame < frame && Time.time >= item.time)
				{
					pending.Remove(item);
					if (item.method != null)
					{
						item.owner.Call(item.method);
					}
					else
					{
						item.owner.StartCoroutine(item.routine);
					}
				}
			}
			destroyed.ForEach(Kill);
			destroyed.Clear();
			if (next >= 0)
			{
				Load(next, true);
			}
		}

		static List<MonoBehaviour> Live() => Object.FindObjectsOfType<MonoBehaviour>().Where(s => s.enabled).ToList();

		static void Kill(GameObject obj)
		{
			obj.dead = true;
			objects.Remove(obj);
			obj.transform.children.ForEach(child => Kill(child.gameObject));
		}

		static bool Kept(GameObject obj) => obj.kept || obj.transform.parent is Transform parent && Kept(parent.gameObject);

		static void Load(int index, bool notify)
		{
			next = -1;
			objects.Where(o => !Kept(o)).ToList().ForEach(Kill);
			loaded = index;
			scenes[index].build();
			if (notify)
			{
				Live().ForEach(script => script.Call("OnLevelWasLoaded", index));
			}
		}
	}
}
