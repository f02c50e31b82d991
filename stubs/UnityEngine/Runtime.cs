// Stand-in for the engine's runtime services and plain components: time, input, screen, application,
// player prefs, sound, camera, sprites and 2D physics bodies.
using System;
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
		public static float timeScale = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static int touchCount { get { return Engine.touches; } }
		public static bool GetKeyDown(KeyCode key) { return Engine.key == key; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 640 by 1136 pixels here, while Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name) { LoadLevel(Index(name)); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoadAsync(Index(name)); }
		public static void Quit() { Debug.Log("[application] quit"); Engine.QuitRequested = true; }

		static int Index(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the build");
			return index;
		}
	}

	/// <summary>Kept in a file (PLAYERPREFS, else playerprefs.txt) that is rewritten on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string Path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(Path))
						foreach (var line in File.ReadAllLines(Path))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}

		internal static void Reload() { values = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.StartsWith("f:") ? float.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetInt(string key, int value) { Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); Save(); }
		public static void SetFloat(string key, float value) { Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { File.WriteAllLines(Path, Values.Select(p => p.Key + "\t" + p.Value)); }
	}

	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() { PlayOneShot(clip); }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>
		/// volumeScale is ignored and nothing sounds: a clip only prints its name, unless
		/// AudioListener.pause is set, whereas Unity plays it at a volume scaled by volumeScale.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (!AudioListener.pause && clip != null) Console.WriteLine("[audio] " + clip.name);
		}
	}

	/// <summary>
	/// Load never returns null here, even for a path with no asset, where Unity returns null.
	/// </summary>
	public static class Resources
	{
		/// <summary>Art and sound are blank placeholders: every path loads a silent clip of that name.</summary>
		public static Object Load(string path) { return new AudioClip { name = path }; }
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float orthographicSize = 5f;
		public static Camera main { get { return Engine.MainCamera; } }

		/// <summary>
		/// The camera is taken as orthographic and unrotated; Unity also applies the camera's
		/// rotation and handles perspective cameras.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = orthographicSize * 2f, w = h * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
		}
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component { }

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.LossyScale;
				// Rotation is ignored, so a turned box keeps its upright extents; Unity's bounds
				// enclose the rotated shape.
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	public class GUIStyle
	{
		public bool wordWrap;
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		/// <summary>True in the frame after the host's click inside the rectangle (y from the top).</summary>
		public static bool Button(Rect position, string text)
		{
			Engine.guiDrawn.Add(new KeyValuePair<Rect, string>(position, text));
			return Engine.click.HasValue && position.Contains(Engine.click.Value);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The game names this namespace but uses none of its types.</summary>
	public interface ISocialPlatform { }
}
