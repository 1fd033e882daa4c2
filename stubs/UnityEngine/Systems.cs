/*
 * Stand-in for the game engine's services, with only the members the game's scripts call: time,
 * touches set by the host, the screen, scene loading, saved settings in a plain text file, box
 * collider raycasts, and sounds, particles and UI that only keep their values (a sound's play is
 * printed so that it can be seen).
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>0 stops time, and with it Invoke and WaitForSeconds.</summary>
		public static float timeScale = 1;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public static class Input
	{
		/// <summary>Set by the host before each frame.</summary>
		public static Touch[] touches = new Touch[0];

		public static int touchCount => touches.Length;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application
	{
		public static string loadedLevelName => Engine.scenes[Engine.loaded].name;

		public static int loadedLevel => Engine.loaded;

		public static void LoadLevel(string name)
		{
			int index = Engine.scenes.FindIndex(scene => scene.name == name);
			if (index < 0)
			{
				Debug.Log("scene " + name + " is not in the build");
			}
			else
			{
				LoadLevel(index);
			}
		}

		/// <summary>The load happens at the end of the frame.</summary>
		public static void LoadLevel(int index) => Engine.next = index;
	}

	/// <summary>Settings kept as key=value lines in a text file whose path the host sets.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string path;

		public static void Open(string file)
		{
			path = file;
			values.Clear();
			if (File.Exists(file))
			{
				foreach (string[] pair in File.ReadAllLines(file).Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2))
				{
					values[pair[0]] = pair[1];
				}
			}
		}

		public static bool HasKey(string key) => values.ContainsKey(key);

		public static int GetInt(string key) => HasKey(key) ? int.Parse(values[key], CultureInfo.InvariantCulture) : 0;

		public static float GetFloat(string key) => HasKey(key) ? float.Parse(values[key], CultureInfo.InvariantCulture) : 0;

		public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);

		public static void SetFloat(string key, float value) => values[key] = value.ToString(CultureInfo.InvariantCulture);

		public static void Save()
		{
			if (path != null)
			{
				File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) => System.Console.WriteLine(message);
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component
	{
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(new Ray(origin, direction), out hit, float.PositiveInfinity);

		/// <summary>The nearest box collider on the ray; one that holds the ray's origin is not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				Vector3 middle = box.transform.position + box.center;
				float near = 0, far = maxDistance;
				for (int axis = 0; axis < 3; axis++)
				{
					float low = middle[axis] - box.size[axis] / 2, high = middle[axis] + box.size[axis] / 2;
					float start = ray.origin[axis], step = ray.direction[axis];
					if (step == 0)
					{
						far = start < low || start > high ? -1 : far;
					}
					else
					{
						float t1 = (low - start) / step, t2 = (high - start) / step;
						near = System.Math.Max(near, System.Math.Min(t1, t2));
						far = System.Math.Min(far, System.Math.Max(t1, t2));
					}
				}
				bool holdsOrigin = Enumerable.Range(0, 3).All(axis => System.Math.Abs(ray.origin[axis] - middle[axis]) <= box.size[axis] / 2);
				if (near <= far && !holdsOrigin && near < hit.distance)
				{
					hit = new RaycastHit { distance = near, collider = box };
				}
			}
			return hit.collider != null;
		}
	}

	public class ParticleSystem : Component
	{
		public float startSpeed;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
	}

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		float started = -1;

		public bool isPlaying => started >= 0 && (loop || Time.time - started < clip.length);

		public void Play()
		{
			started = Time.time;
			System.Console.WriteLine(System.FormattableString.Invariant($"sound {clip.name} at volume {volume}"));
		}

		public void Stop() => started = -1;
	}

	public class Canvas : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class Toggle : Behaviour
	{
		public bool isOn;
	}
}
