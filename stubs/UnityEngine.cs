// Stand-in for the Unity engine: plain objects and components, no renderer, no physics simulation.
// The host (example/, tests) sets the clock and the mouse, and sends the engine's messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T FindObjectOfType<T>()
		{
			return GameObject.All.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
		}

		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = new GameObject(original.name);
			// The copy keeps the original's name, unlike Unity, which appends (Clone).
			copy.m_components = original.m_components.Select(c => c.CloneTo(copy)).ToList();
			copy.SetActive(original.activeSelf);
			return copy;
		}
	}

	public class GameObject : Object
	{
		public static List<GameObject> All = new List<GameObject>();
		internal List<Component> m_components = new List<Component>();
		bool m_active = true;

		public GameObject(string name)
		{
			this.name = name;
			All.Add(this);
			// Every object gets a RectTransform here, whereas Unity gives a plain Transform to an
			// object outside a canvas.
			AddComponent<RectTransform>();
		}

		public bool activeSelf { get { return m_active; } }
		public GameObject gameObject { get { return this; } }
		public RectTransform transform { get { return GetComponent<RectTransform>(); } }

		public void SetActive(bool value)
		{
			m_active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake is called here, unlike in Unity; the host sends Awake itself.
			T component = new T();
			component.gameObject = this;
			m_components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in m_components.ToList())
			{
				// If no component has the method, nothing happens, while Unity by default logs an
				// error.
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null)
				{
					method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public RectTransform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal Component CloneTo(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localPosition { get { return position; } set { position = value; } }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get { return position; } set { position = value; } }
	}

	public class MonoBehaviour : Component
	{
		public static void print(object message)
		{
			Console.WriteLine(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Runs the routine to its end at once and ignores its waits, unlike Unity, which
			// resumes it over later frames.
			while (routine.MoveNext())
			{
			}
			return new Coroutine();
		}
	}

	public class Coroutine
	{
	}

	public class WaitForSeconds
	{
		public WaitForSeconds(float seconds)
		{
		}
	}

	public class SerializeField : Attribute
	{
	}

	public class Canvas : Component
	{
		public Camera worldCamera;
	}

	public class Camera : Component
	{
		public static Camera main { get { return FindObjectOfType<Camera>(); } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(position, new Vector3(0, 0, 1));
		}
	}

	public class Collider2D : Component
	{
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();

		public static int Range(int min, int max)
		{
			return s_random.Next(min, max);
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float realtimeSinceStartup;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseButtonDown;

		public static bool GetMouseButtonDown(int button)
		{
			// The button number is ignored, while Unity checks the given button.
			return mouseButtonDown;
		}
	}

	public static class PlayerPrefs
	{
		const string FILE = "PlayerPrefs.json";
		static Dictionary<string, string> s_values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = File.Exists(FILE) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FILE)) : new Dictionary<string, string>();
				}
				return s_values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.ContainsKey(key) ? int.Parse(Values[key]) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.ContainsKey(key) ? Values[key] : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			File.WriteAllText(FILE, JsonConvert.SerializeObject(Values));
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			Console.WriteLine("Application.OpenURL: " + url);
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			// A missing file throws here, while Unity's Resources.Load returns null.
			string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".csv"));
			return new TextAsset { text = text } as T;
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// The direction is ignored and the first active circle that contains the origin is
			// hit, unlike Unity, which casts along the ray.
			Collider2D collider = GameObject.All.Where(o => o.activeSelf).Select(o => o.GetComponent<CircleCollider2D>())
				.FirstOrDefault(c => c != null && ((Vector2)c.transform.position - origin).magnitude <= c.radius);
			return new RaycastHit2D { collider = collider };
		}
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint)
		{
			// Ignores the camera and always returns true, while Unity projects through the camera
			// and can return false.
			localPoint = screenPoint - rect.anchoredPosition;
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}
}
