// Stand-in for the parts of the Unity engine that the scripts call: objects and their messages,
// saved preferences, touch input, a fixed camera and plain physics with gravity and a ground.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class GameObject {
		// Every object of the scene, in the order it was made.
		internal static List<GameObject> all = new List<GameObject>();

		public string name;
		public string tag = "Untagged";
		public bool activeSelf = true;
		public readonly Transform transform;
		private bool awake;
		private List<Component> components = new List<Component>();

		public GameObject(string name){
			this.name = name;
			all.Add(this);
			transform = (Transform)AddComponent(typeof(Transform));
		}

		public bool active {
			get { return activeSelf; }
			set { SetActive(value); }
		}
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public static implicit operator bool(GameObject obj){
			return obj != null;
		}

		// Awake reaches an object once, the first time it is active.
		public void SetActive(bool value){
			activeSelf = value;
			if(value && !awake){
				awake = true;
				SendMessage("Awake");
			}
		}

		public Component AddComponent(Type type){
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type){
			return components.Find(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		// Calls the named method, private too, on each behaviour of an active object.
		public void SendMessage(string methodName, object value = null){
			if(!activeSelf){
				return;
			}
			foreach(Component c in components.ToArray()){
				MethodInfo method = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if(c is MonoBehaviour && method != null){
					method.Invoke(c, method.GetParameters().Length == 0 ? null : new object[]{ value });
				}
			}
		}
	}

	public class Component {
		public GameObject gameObject;
	}

	public class MonoBehaviour : Component {
	}

	public class Transform : Component {
		public Vector3 localPosition;
		// The scene has no parents, so local and world positions are the same.
		public Vector3 position {
			get { return localPosition; }
			set { localPosition = value; }
		}
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 velocity;
		internal bool touching;
	}

	public class Collider : Component {
		public bool enabled = true;
		// A collider of radius 0 is never hit by a touch.
		internal float radius;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class AudioSource : Component {
		public void Play(){
			Debug.Log("sound " + gameObject.name);
		}
	}

	public class AudioListener {
		public static float volume = 1f;
	}

	// An orthographic camera at the origin looking along z, 80 pixels a unit, on a 480x800 screen.
	public class Camera : Component {
		private const float unit = 80f;
		private const float width = 480f;
		private const float height = 800f;

		public Ray ScreenPointToRay(Vector3 point){
			return new Ray(new Vector3((point.x - width / 2) / unit, (point.y - height / 2) / unit, -10f));
		}

		public Vector3 WorldToScreenPoint(Vector3 point){
			return new Vector3(point.x * unit + width / 2, point.y * unit + height / 2, point.z + 10f);
		}
	}

	// A ray along z from its origin.
	public struct Ray {
		public Vector3 origin;

		public Ray(Vector3 origin){
			this.origin = origin;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public class Physics {
		// Finds the active collider under a ray along z.
		public static bool Raycast(Ray ray, out RaycastHit hit){
			hit = new RaycastHit();
			foreach(GameObject obj in GameObject.all){
				Collider c = obj.collider;
				Vector3 d = obj.transform.position - ray.origin;
				if(obj.activeSelf && c != null && c.enabled && d.x * d.x + d.y * d.y < c.radius * c.radius){
					hit.collider = c;
					return true;
				}
			}
			return false;
		}

		// Gravity on active bodies that are not kinematic; a body that reaches Ground bounces or
		// rests on it, and gets OnCollisionEnter once for each contact.
		internal static void Simulate(float step){
			GameObject ground = GameObject.all.Find(o => o.name == "Ground");
			foreach(GameObject obj in GameObject.all.ToArray()){
				Rigidbody body = obj.rigidbody;
				if(!obj.activeSelf || body == null || body.isKinematic){
					continue;
				}
				body.velocity.y -= 9.81f * step;
				obj.transform.position += body.velocity * step;
				float floor = ground.transform.position.y + obj.collider.radius;
				bool touching = obj.transform.position.y <= floor;
				if(touching){
					obj.transform.localPosition.y = floor;
					body.velocity = body.velocity.y < -1f ? new Vector3(body.velocity.x, -body.velocity.y * 0.5f, 0f) : new Vector3();
					if(!body.touching){
						obj.SendMessage("OnCollisionEnter", new Collision{ gameObject = ground });
					}
				}
				body.touching = touching;
			}
		}
	}

	public class Input {
		public static Vector3 mousePosition;
		internal static bool touched;

		public static bool GetMouseButtonDown(int button){
			return button == 0 && touched;
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b){
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b){
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float k){
			return new Vector3(a.x * k, a.y * k, a.z * k);
		}

		public override string ToString(){
			return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ")";
		}
	}

	public struct Color32 {
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a){
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Mathf {
		public static float Ceil(float f){
			return (float)Math.Ceiling(f);
		}
	}

	public class Time {
		public static float deltaTime;
	}

	public class Debug {
		public static void Log(object message){
			Console.WriteLine(message);
		}
	}

	public class Application {
		public static void OpenURL(string url){
			Console.WriteLine("open " + url);
		}
	}

	// Kept in a file in the working folder, so the next launch reads them back.
	public class PlayerPrefs {
		private const string path = "PlayerPrefs.txt";
		private static Dictionary<string, string> prefs = new Dictionary<string, string>();

		internal static void Load(){
			prefs.Clear();
			if(File.Exists(path)){
				foreach(string line in File.ReadAllLines(path)){
					string[] pair = line.Split('\t');
					prefs[pair[0]] = pair[1];
				}
			}
		}

		public static void Save(){
			File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + p.Value));
		}

		public static bool HasKey(string key){
			return prefs.ContainsKey(key);
		}

		public static int GetInt(string key){
			return int.Parse(prefs[key]);
		}

		public static void SetInt(string key, int value){
			prefs[key] = value.ToString();
		}

		public static string GetString(string key){
			return prefs[key];
		}

		public static void SetString(string key, string value){
			prefs[key] = value;
		}

		public static bool GetBool(string key){
			return bool.Parse(prefs[key]);
		}

		public static void SetBool(string key, bool value){
			prefs[key] = value.ToString();
		}
	}
}
