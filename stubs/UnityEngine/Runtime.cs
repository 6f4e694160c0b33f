// Stand-in for the Unity engine: time, input, screen, application, preferences, logging,
// renderers, materials, audio, the camera and colliders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked, so any other button is always false, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Engine.mouseDown; }
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		/// <summary>
		/// The fullscreen flag is ignored and the size changes at once, while Unity applies the new
		/// resolution after the current frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static int targetFrameRate = -1;
		public static int levelCount { get { return Engine.sceneNames.Count; } }
		public static void LoadLevel(string name) { Engine.requestedScene = name; }
		public static void RegisterLogCallback(LogCallback handler) { Engine.logCallback = handler; }
	}

	/// <summary>Kept in the file that Open names (written on each set), in memory when none is named.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] pair = line.Split('\t');
				if (pair.Length == 2) values[pair[0]] = pair[1];
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return HasKey(key) ? int.Parse(values[key], CultureInfo.InvariantCulture) : 0; }
		public static float GetFloat(string key) { return HasKey(key) ? float.Parse(values[key], CultureInfo.InvariantCulture) : 0; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		static void Set(string key, string value)
		{
			values[key] = value;
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "\t" + pair.Value);
			// The whole file is rewritten on every set, while Unity writes preferences on quit or
			// on PlayerPrefs.Save.
			File.WriteAllLines(file, lines);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Log(message == null ? "Null" : message.ToString(), Engine.StackText(new System.Diagnostics.StackTrace(1)), LogType.Log);
		}
	}

	public enum KeyCode { BackQuote }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture2D mainTexture;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material current;
		bool own;

		public Material sharedMaterial { get { return current; } set { current = value; own = false; } }

		/// <summary>On first read the renderer gets its own copy of the material.</summary>
		public Material material
		{
			get
			{
				if (!own) current = current == null ? new Material() : new Material(current);
				own = true;
				return current;
			}
			set { sharedMaterial = value; }
		}

		internal override Object Copy()
		{
			Renderer copy = (Renderer) base.Copy();
			copy.own = false;
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time, startWidth, endWidth;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		float started = -1;

		/// <summary>
		/// Pitch is ignored, so a clip at pitch 2 still counts as playing for its full length,
		/// unlike Unity.
		/// </summary>
		public bool isPlaying { get { return started >= 0 && (loop || Engine.unscaledTime - started < clip.length); } }

		public void Play()
		{
			started = Engine.unscaledTime;
			Engine.Print(string.Format(CultureInfo.InvariantCulture, "[{0}] {1} at volume {2:0.00}", loop ? "music" : "sound", clip.name, volume));
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				// Disabled cameras are not skipped here, unlike Unity, which returns only an
				// enabled camera tagged MainCamera.
				foreach (Object c in FindObjectsOfType(typeof(Camera)))
					if (((Camera) c).gameObject.tag == "MainCamera") return (Camera) c;
				return null;
			}
		}

		Vector3 HalfExtents(float depth)
		{
			float halfHeight = depth * (float) Math.Tan(fieldOfView * Math.PI / 360);
			return new Vector3(halfHeight * Screen.width / Screen.height, halfHeight, depth);
		}

		/// <summary>x and y in pixels from the bottom left, z the distance ahead of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 half = HalfExtents(p.z);
			Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * half.x, (p.y / Screen.height * 2 - 1) * half.y, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector3 half = HalfExtents(local.z);
			return new Vector3((local.x / half.x + 1) / 2 * Screen.width, (local.y / half.y + 1) / 2 * Screen.height, local.z);
		}
	}

	public class Collider : Component { }

	/// <summary>Objects whose spheres begin to overlap both get OnTriggerEnter, once.</summary>
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}
}
