// A stand-in for the Unity engine: only the members that the scripts call, and Engine, the host's frame.
// No renderer, physics or audio device: the host reports collisions and reads what would be shown and played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		static int count;
		int id = ++count;
		public virtual string name { get; set; }

		public int GetInstanceID () {
			return id;
		}

		// 复制预制体及其组件 (字段一并复制) 到场景中
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject prefab = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = new GameObject (prefab.name) { tag = prefab.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in prefab.components)
				copy.components.Add (c.CopyTo (copy));
			return (original is GameObject ? copy : (Object)copy.transform) as T;
		}

		// 帧末才移出场景
		public static void Destroy (GameObject obj) {
			obj.destroyed = true;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		internal bool destroyed;
		bool active = true;
		public string tag;
		public Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add (this);
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			active = value;
		}

		// name 或 "A/B/C" 路径, 只找场景中激活的物体
		public static GameObject Find (string name) {
			string[] path = name.Split ('/');
			return Engine.scene.FirstOrDefault (g => g.activeInHierarchy && g.IsAt (path, path.Length - 1));
		}

		bool IsAt (string[] path, int i) {
			return name == path[i] && (i == 0 || transform.parent != null && transform.parent.gameObject.IsAt (path, i - 1));
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.scene.Where (g => g.activeInHierarchy && g.tag == tag).ToArray ();
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () {
			return components.OfType<T> ().ToArray ();
		}

		// 调用每个脚本 (包括禁用的) 中该名字的方法
		public void SendMessage (string methodName, object value = null) {
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour> ())
				b.Call (methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		public void SendMessage (string methodName, object value = null) {
			gameObject.SendMessage (methodName, value);
		}

		internal Component CopyTo (GameObject g) {
			Component c = (Component)MemberwiseClone ();
			c.gameObject = g;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		internal void Call (string method, object value) {
			MethodInfo m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : new [] { value }, null);
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;

		// 沿物体自身的轴移动 (只有绕 z 轴的转动)
		public void Translate (float x, float y, float z) {
			double a = 2 * Math.Atan2 (rotation.z, rotation.w);
			position = new Vector3 (position.x + (float)(x * Math.Cos (a) - y * Math.Sin (a)), position.y + (float)(x * Math.Sin (a) + y * Math.Cos (a)), position.z + z);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	// new Quaternion () 即不转动
	public struct Quaternion {
		public float z, w;

		public static Quaternion Euler (float x, float y, float z) {
			return new Quaternion { z = (float)Math.Sin (z * Math.PI / 360), w = (float)Math.Cos (z * Math.PI / 360) };
		}
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public enum KeyCode { None, A, D, Escape, KeypadPlus, KeypadMinus }

	public struct Touch {
		public Vector2 position;
	}

	// 由 host 为一帧设置
	public static class Input {
		public static KeyCode held, pressed;
		public static bool click;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetKey (KeyCode key) {
			return key == held;
		}

		public static bool GetKeyDown (KeyCode key) {
			return key == pressed;
		}

		public static bool GetMouseButtonDown (int button) {
			return click && button == 0;
		}
	}

	public static class Screen {
		public static int width = 1080, height = 1920;
	}

	public static class Application {
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory (); } }
		public static string streamingAssetsPath { get { return Path.TrimEndingDirectorySeparator (AppContext.BaseDirectory); } }

		public static void Quit () {
			Engine.quit = true;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Mathf {
		public static float Exp (float power) {
			return (float)Math.Exp (power);
		}

		public static float Log (float f) {
			return (float)Math.Log (f);
		}

		public static float Max (float a, float b) {
			return Math.Max (a, b);
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	public class Collider : Component {
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1;

		public void Play () {
			Engine.played.Add (this);
		}
	}

	public class AnimationClip : Object {
	}

	public class Animation : Behaviour {
		public AnimationClip clip;
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}

		public void Stop () {
			isPlaying = false;
		}
	}

	// The host's side: the open scene, the sounds played, the scene asked for, and one frame of the engine's loop.
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject> ();
		public static List<AudioSource> played = new List<AudioSource> ();
		public static string load;
		public static bool quit;

		static List<MonoBehaviour> Live () {
			return scene.Where (g => g.activeInHierarchy).SelectMany (g => g.GetComponents<MonoBehaviour> ()).Where (b => b.enabled).ToList ();
		}

		static void Each (string method) {
			foreach (MonoBehaviour b in Live ())
				if (b.started)
					b.Call (method, null);
		}

		static float fixedDue;

		// Start (也包括这一帧中才启用的), FixedUpdate (游戏时间每过 0.02 秒一次), Update, 然后移除销毁的物体, 清除这一帧的输入
		public static void Frame (float dt) {
			Time.deltaTime = dt * Time.timeScale;
			for (List<MonoBehaviour> fresh; (fresh = Live ().Where (b => !b.started).ToList ()).Count > 0; )
				foreach (MonoBehaviour b in fresh) {
					b.started = true;
					b.Call ("Start", null);
				}
			for (fixedDue += Time.deltaTime; fixedDue >= 0.02f; fixedDue -= 0.02f)
				Each ("FixedUpdate");
			Each ("Update");
			scene.RemoveAll (g => g.destroyed);
			Time.time += Time.deltaTime;
			Input.held = Input.pressed = KeyCode.None;
			Input.click = false;
			Input.touches = new Touch[0];
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}

	public class CanvasScaler : Behaviour {
		public Vector2 referenceResolution;
	}
}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		public static void LoadScene (string sceneName) {
			Engine.load = sceneName;
		}
	}
}
