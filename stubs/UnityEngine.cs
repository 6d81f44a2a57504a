// Stand-in for the game engine (namespace UnityEngine): the members that src/ calls, and the host's
// side (Engine) that loads scenes, runs frames and holds keys. Nothing is drawn or heard: what a
// player would hear or see happen is printed, one line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;
		
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		
		public bool activeSelf { get { return active; } }
		// Active only while it and all its parents are.
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// SetActive only sets the flag in this stub, unlike Unity, which also calls OnEnable or
		/// OnDisable on the object's scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		
		/// <summary>
		/// Inactive children are included here, unlike Unity, whose GetComponentsInChildren without
		/// arguments skips inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			return Engine.objects.Where(o => o.transform.IsUnder(transform)).SelectMany(o => o.components.OfType<T>()).ToArray();
		}
		
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}
		
		/// <summary>
		/// A method that no script has is skipped silently here, unlike Unity, whose SendMessage
		/// logs an error by default when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach(MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(script, methodName, value);
		}
	}
	
	public class Component
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}
	
	/// <summary>
	/// Positions are world positions; the parent only decides activity and children.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;
		public Quaternion localRotation { get { return rotation; } set { rotation = value; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 TransformDirection(float x, float y, float z) { return rotation * new Vector3(x, y, z); }
		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void RotateAroundLocal(Vector3 axis, float angle) { rotation = rotation * Quaternion.AngleAxis(angle * 180f / (float)Math.PI, axis); }
		internal bool IsUnder(Transform other) { return this == other || (parent != null && parent.IsUnder(other)); }
	}
	
	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(string methodName) { StartCoroutine(Engine.Call(this, methodName) as IEnumerator); }
		public void StartCoroutine(IEnumerator routine) { Engine.Run(this, routine); }
		public void Invoke(string methodName, float time) { StartCoroutine(CallLater(methodName, time)); }
		
		IEnumerator CallLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Call(this, methodName);
		}
	}
	
	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}
	
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public Vector3 normalized { get { float length = Distance(this, new Vector3()); return length > 0 ? this * (1f / length) : this; } }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Distance(Vector3 a, Vector3 b) { return (float)Math.Sqrt(Dot(a - b, a - b)); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})"); }
	}
	
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}
		
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}
	
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}
	
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color Lerp(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
		public override string ToString() { return FormattableString.Invariant($"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})"); }
	}
	
	public static class Mathf
	{
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}
	
	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}
	
	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>
		/// deltaTime is a fixed 0.02 s times timeScale in this stub, unlike Unity, where it is the
		/// measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f * timeScale; } }
		public static float time { get { return (float)Engine.now; } }
	}
	
	public static class Application
	{
		public static string loadedLevelName;
		public static void LoadLevel(string name) { Engine.pending = name; }
		public static void Quit() { Console.WriteLine("quit"); Engine.quit = true; }
		public static void OpenURL(string url) { Console.WriteLine("url " + url); }
	}
	
	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the process in this stub, unlike Unity, which saves them
		/// between sessions.
		/// </summary>
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static void SetInt(string key, int value) { ints[key] = value; }
		
		public static int GetInt(string key)
		{
			int value;
			ints.TryGetValue(key, out value);
			return value;
		}
	}
	
	public enum KeyCode { UpArrow, Escape, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6 }
	
	public static class Input
	{
		/// <summary>
		/// GetKeyDown and GetKey read the same set, which Engine.Frame clears after each frame, so
		/// a key counts as held for one frame only. In Unity, GetKey stays true for as long as the
		/// key is held.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
	}
	
	public static class AudioListener
	{
		public static float volume = 1;
		// Nothing is heard while the volume is 0.
		internal static void Hear(string line) { if(volume > 0) Console.WriteLine(line); }
	}
	
	public class AudioClip
	{
		public string name;
		public AudioClip(string name) { this.name = name; }
	}
	
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying;
		public void Play() { isPlaying = true; AudioListener.Hear("play " + clip.name); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { AudioListener.Hear("sound " + clip.name); }
	}
	
	public enum WrapMode { Once, Loop }
	
	public class AnimationClip
	{
		public float length = 1;
		public WrapMode wrapMode;
	}
	
	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1;
	}
	
	public class Animation : Component
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string current;
		float startTime;
		public AnimationState this[string name] { get { return states[name]; } }
		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }
		public AnimationClip GetClip(string name) { return states[name].clip; }
		public void Play(string animation) { current = animation; startTime = Time.time; }
		/// <summary>
		/// CrossFade switches at once with no blending in this stub, unlike Unity, which fades over
		/// 0.3 s by default.
		/// </summary>
		public void CrossFade(string animation) { if(!IsPlaying(animation)) Play(animation); }
		
		public bool IsPlaying(string name)
		{
			AnimationState state = states[name];
			return name == current && (state.clip.wrapMode == WrapMode.Loop || Time.time - startTime < state.clip.length / state.speed);
		}
	}
	
	public class ParticleSystem : Component
	{
		public void Play() { Console.WriteLine("particles " + gameObject.name); }
	}
	
	public class Material
	{
		public Color color;
	}
	
	public class Renderer : Component
	{
		public Material material = new Material();
	}
	
	public class Texture2D
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	
	public class GUITexture : Component
	{
		public Rect pixelInset;
	}
	
	public class GUIText : Component
	{
		public Vector2 pixelOffset;
		public int fontSize;
	}
	
	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture2D image) { Engine.drawn.Add(position); }
	}
	
	public class Camera : Component
	{
		public float fieldOfView = 60;
		public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
		
		// Pixels from the bottom left; z is the depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float focal = Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);
			return new Vector3(Screen.width / 2f + v.x * focal / v.z, Screen.height / 2f + v.y * focal / v.z, v.z);
		}
	}
	
	public static class Debug
	{
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { Console.WriteLine("line " + start + " -> " + end + " " + color); }
	}
	
	/// <summary>
	/// Every collider is a sphere at its transform's position.
	/// </summary>
	public class Collider : Component
	{
		public float radius = 0.5f;
		public bool isTrigger;
	}
	
	/// <summary>
	/// There is no gravity or mass here: Engine.Frame moves a body only by its velocity, unlike
	/// Unity, where useGravity is on by default.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool freezeRotation;
	}
	
	public class Collision
	{
		public GameObject gameObject;
	}
	
	public class CharacterController
	{
	}
	
	public struct RaycastHit
	{
		public Collider collider;
	}
	
	public static class Physics
	{
		// The nearest active collider the ray meets within maxDistance, not one it starts inside.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			foreach(Collider c in Engine.Active<Collider>()) {
				Vector3 toCentre = c.transform.position - origin;
				float along = Vector3.Dot(toCentre, d);
				float across = Vector3.Dot(toCentre, toCentre) - along * along;
				float r2 = c.radius * c.radius;
				if(Vector3.Dot(toCentre, toCentre) <= r2 || across > r2)
					continue;
				float hit = along - (float)Math.Sqrt(r2 - across);
				if(hit >= 0 && hit <= maxDistance) {
					maxDistance = hit;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}
	
	/// <summary>
	/// The host's side: the scenes it can build, the keys it holds, one frame at a time.
	/// </summary>
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static List<GameObject> objects = new List<GameObject>();
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static List<Rect> drawn = new List<Rect>();
		public static bool quit;
		internal static string pending;
		internal static double now;
		static int frame;
		static List<Routine> routines = new List<Routine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public double wakeTime;
			public int frame;
		}
		
		public static List<T> Active<T>()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
		}
		
		// Calls a method of any access by reflection; as in the engine, an exception is printed and the frame goes on.
		public static object Call(object target, string methodName, params object[] args)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if(method == null)
				return null;
			try {
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
			}
			catch(TargetInvocationException e) {
				Console.WriteLine("error: " + e.InnerException.Message);
				return null;
			}
		}
		
		// Runs a coroutine up to its next yield, then waits game seconds or one frame.
		internal static void Run(MonoBehaviour owner, IEnumerator body)
		{
			try {
				if(body == null || !body.MoveNext())
					return;
			}
			catch(Exception e) {
				Console.WriteLine("error: " + e.Message);
				return;
			}
			WaitForSeconds wait = body.Current as WaitForSeconds;
			routines.Add(new Routine { owner = owner, body = body, wakeTime = now + (wait == null ? 0 : wait.seconds), frame = frame });
		}
		
		static void Send(string methodName)
		{
			foreach(MonoBehaviour script in Active<MonoBehaviour>())
				if(script.started && script.gameObject.activeInHierarchy)
					Call(script, methodName);
		}
		
		public static void Frame()
		{
			if(pending != null) {
				objects.Clear();
				routines.Clear();
				touching.Clear();
				Application.loadedLevelName = pending;
				pending = null;
				scenes[Application.loadedLevelName]();
				Console.WriteLine("scene " + Application.loadedLevelName);
			}
			foreach(MonoBehaviour script in Active<MonoBehaviour>().Where(s => !s.started)) {
				script.started = true;
				Run(script, Call(script, "Start") as IEnumerator);
			}
			if(Time.timeScale > 0) {
				// FixedUpdate runs once per frame in this stub, unlike Unity, which runs it on a
				// fixed timestep, zero or more times a frame.
				Send("FixedUpdate");
				foreach(Rigidbody body in Active<Rigidbody>())
					body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
				Touch();
			}
			Send("Update");
			foreach(Routine routine in routines.Where(r => r.frame < frame && r.wakeTime <= now + 1e-6).ToList()) {
				routines.Remove(routine);
				Run(routine.owner, routine.body);
			}
			drawn.Clear();
			// OnGUI is called once a frame here, while Unity may call it several times a frame,
			// once per GUI event.
			Send("OnGUI");
			now += Time.deltaTime;
			frame++;
			keys.Clear();
		}
		
		// Pairs that begin to overlap, one with a Rigidbody: triggers get OnTriggerEnter, the others
		// OnCollisionEnter, and OnCollisionExit when they part.
		static void Touch()
		{
			List<Collider> colliders = Active<Collider>();
			bool[] moving = colliders.Select(c => c.GetComponent<Rigidbody>() != null).ToArray();
			HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < colliders.Count; i++) {
				for(int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if((!moving[i] && !moving[j]) || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
						continue;
					overlapping.Add((a, b));
					if(touching.Contains((a, b)))
						continue;
					if(a.isTrigger || b.isTrigger) {
						a.gameObject.SendMessage("OnTriggerEnter", b);
						b.gameObject.SendMessage("OnTriggerEnter", a);
					}
					else
						Collide(a, b, "OnCollisionEnter");
				}
			}
			// Trigger pairs get no OnTriggerExit in this stub, unlike Unity, which sends one when
			// they part.
			foreach((Collider a, Collider b) in touching.Where(p => !overlapping.Contains(p) && !p.Item1.isTrigger && !p.Item2.isTrigger))
				Collide(a, b, "OnCollisionExit");
			touching = overlapping;
		}
		
		static void Collide(Collider a, Collider b, string methodName)
		{
			a.gameObject.SendMessage(methodName, new Collision { gameObject = b.gameObject });
			b.gameObject.SendMessage(methodName, new Collision { gameObject = a.gameObject });
		}
	}
}
