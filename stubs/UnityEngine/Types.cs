// Stand-in for the Unity engine: time, application, input, camera, 2D physics, animator, resources, and the
// value-holding render, audio and particle types (nothing is drawn or played; what plays is reported).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, unscaledDeltaTime, unscaledTime, realtimeSinceStartup;
		public static float fixedDeltaTime = 0.02f;
		static float scale = 1;
		internal static float levelLoad;
		public static float timeScale { get { return scale; } set { scale = value; } }
		/// <summary>
		/// The unsmoothed frame time is returned. Unity smooths deltaTime over several frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoad; } }
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * scale;
			time += deltaTime;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = levelLoad = 0;
			scale = 1;
		}
	}

	public enum SystemLanguage { English, Russian, Unknown }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Done at once here, even though the level loads at the end of the frame. Unity reports
		/// false until loading finishes.
		/// </summary>
		public bool isDone { get { return true; } }
	}

	public static class Application
	{
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static string temporaryCachePath = Path.Combine(Path.GetTempPath(), "game-cache");
		public static SystemLanguage systemLanguage = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
		public static int targetFrameRate;
		public static int loadedLevel { get; internal set; }
		// The level loads at the end of the frame, as in Unity.
		public static void LoadLevel(int index) { EngineHost.RequestScene(index); }
		public static AsyncOperation LoadLevelAsync(int index)
		{
			EngineHost.RequestScene(index);
			return new AsyncOperation();
		}
		/// <summary>
		/// OpenURL and Quit only log a line here. Unity opens the URL and quits the player.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("[engine] OpenURL " + url); }
		public static void Quit() { Debug.Log("[engine] Application.Quit"); }
	}

	public static class Debug
	{
		public static TextWriter Out = Console.Out;
		public static void Log(object message) { Out.WriteLine(message); }
		public static void LogWarning(object message) { Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Out.WriteLine("Error: " + message); }
	}

	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		static Queue<Touch[]> frames = new Queue<Touch[]>();
		static Queue<KeyCode> keys = new Queue<KeyCode>();
		static Touch[] touches = new Touch[0];
		static KeyCode key;
		public static bool multiTouchEnabled { get; set; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool GetKeyDown(KeyCode k) { return key == k; }

		// The host's input: a tap, a swipe over several frames, a key press; each frame takes the next step.
		public static void Tap(float x, float y)
		{
			Add(TouchPhase.Began, x, y);
			Add(TouchPhase.Ended, x, y);
		}
		public static void Swipe(float x1, float y1, float x2, float y2, int steps = 6)
		{
			Add(TouchPhase.Began, x1, y1);
			for (int i = 1; i <= steps; i++) Add(TouchPhase.Moved, x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
			Add(TouchPhase.Ended, x2, y2);
		}
		public static void PressKey(KeyCode k) { keys.Enqueue(k); }
		public static int Pending { get { return frames.Count + keys.Count; } }
		static void Add(TouchPhase phase, float x, float y)
		{
			frames.Enqueue(new[] { new Touch { phase = phase, position = new Vector2(x, y) } });
		}
		internal static void NextFrame()
		{
			touches = frames.Count > 0 ? frames.Dequeue() : new Touch[0];
			key = keys.Count > 0 ? keys.Dequeue() : KeyCode.None;
		}
		internal static void Clear()
		{
			frames.Clear();
			keys.Clear();
			touches = new Touch[0];
			key = KeyCode.None;
		}
	}

	public static class Screen
	{
		public static int width = 720, height = 1280;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main
		{
			get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// The camera is treated as orthographic and unrotated, looking along +z. Unity applies
			// the camera's real projection and rotation.
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, c.z + p.z);
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray { origin = ScreenToWorldPoint(p), direction = Vector3.forward }; }
	}

	public class Light : Behaviour { }

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider { }
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public float distance { get; internal set; }
		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public static class LayerMask
	{
		static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public static int NameToLayer(string name)
		{
			// An unknown name is appended and given a new index. Unity returns -1 for a layer that
			// is not defined.
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		}

		// Hits on enabled boxes of active objects in the mask, nearest first; a zero direction tests the point.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			float len = direction.magnitude;
			foreach (BoxCollider2D box in Object.FindObjectsOfType(typeof(BoxCollider2D)))
			{
				if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Vector3 s = box.transform.lossyScale;
				Vector2 c = (Vector2)box.transform.position + new Vector2(box.offset.x * s.x, box.offset.y * s.y);
				float hx = Math.Abs(box.size.x * s.x) / 2, hy = Math.Abs(box.size.y * s.y) / 2;
				float enter = 0, exit = len < 1e-6f ? 0 : distance;
				if (len < 1e-6f)
				{
					if (Math.Abs(origin.x - c.x) > hx || Math.Abs(origin.y - c.y) > hy) continue;
				}
				else if (!Slab(origin.x, direction.x / len, c.x - hx, c.x + hx, ref enter, ref exit)
					|| !Slab(origin.y, direction.y / len, c.y - hy, c.y + hy, ref enter, ref exit)) continue;
				hits.Add(new RaycastHit2D { collider = box, distance = enter });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
		{
			if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}
	}

	// Clips are assets: the host declares which events a trigger, a bool turned on ("name") or off ("!name"), a
	// played state, or the default state on enabling ("") fires and when; they are sent by SendMessage.
	public class Animator : Behaviour
	{
		public class Event
		{
			public float time;
			public string message;
			public object argument;
			public bool unscaled;
		}
		public Dictionary<string, List<Event>> events = new Dictionary<string, List<Event>>();
		public bool unscaledTime;
		[NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] string trigger;

		// What the player's `show` prints: the bools that are on, then the last trigger.
		public string State
		{
			get
			{
				string on = string.Join(", ", bools.Where(b => b.Value).Select(b => b.Key));
				return (on == "" ? "" : " {" + on + "}") + (trigger == null ? "" : " <" + trigger + ">");
			}
		}

		public void On(string key, float time, string message, object argument = null)
		{
			if (!events.ContainsKey(key)) events[key] = new List<Event>();
			events[key].Add(new Event { time = time, message = message, argument = argument, unscaled = unscaledTime });
		}
		public void SetTrigger(string name)
		{
			trigger = name;
			Fire(name);
		}
		/// <summary>
		/// Empty body: a set trigger stays set and stays in State. Unity clears the trigger.
		/// </summary>
		public void ResetTrigger(string name) { }
		public void SetBool(string name, bool value)
		{
			bool old;
			if (bools.TryGetValue(name, out old) && old == value) return;
			bools[name] = value;
			Fire(value ? name : "!" + name);
		}
		public void Play(string state) { Fire(state); }
		public void Rebind()
		{
			bools.Clear();
			trigger = null;
			EngineHost.CancelEvents(this);
		}
		internal void Fire(string key)
		{
			List<Event> list;
			if (!isActiveAndEnabled || !events.TryGetValue(key, out list)) return;
			foreach (Event e in list) EngineHost.ScheduleEvent(this, e);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
	public class Texture : Object { }
	public class Texture2D : Texture
	{
		/// <summary>
		/// The width and height are ignored and no pixels are kept, unlike Unity, which allocates
		/// the texture.
		/// </summary>
		public Texture2D(int width, int height) { }
	}
	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}
	public class Mesh : Object { }
	public class AudioClip : Object { }

	public static class Resources
	{
		// Reads Resources/NAME.* beside the program; a missing sprite or clip is a blank placeholder.
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		static Object Load(string path, Type t)
		{
			string name = Path.GetFileName(path);
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
			if (t == typeof(TextAsset) || t == typeof(Object))
				return file == null ? null : new TextAsset { name = name, text = File.ReadAllText(file) };
			// These types get a blank object even when no file matches. Unity returns null for a
			// missing asset.
			if (t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Texture))
			{
				Object o = (Object)Activator.CreateInstance(t);
				o.name = name;
				return o;
			}
			return null;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			colors = new Dictionary<string, Color>(source.colors);
		}
		/// <summary>
		/// Colours are only stored by name, so SetColor("_Color") leaves color unchanged. In Unity,
		/// color reads and writes that same property.
		/// </summary>
		public void SetColor(string property, Color c) { colors[property] = c; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] bool awake;
		[NonSerialized] bool paused;
		public bool isPlaying { get { return (playOnAwake && !awake) || playing; } }
		public bool isPaused { get { return paused; } }
		public void Play() { awake = playing = true; paused = false; }
		public void Pause() { awake = true; playing = false; paused = true; }
		public void Stop() { Pause(); paused = false; }
		// As in the engine, simulating leaves the system paused.
		public void Simulate(float t, bool withChildren, bool restart) { Pause(); }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1;
		[NonSerialized] bool playing;
		/// <summary>
		/// Stays true after Play until Stop, even for a clip that does not loop. Unity turns false
		/// when the clip ends.
		/// </summary>
		public bool isPlaying { get { return playing; } }
		public void Play()
		{
			playing = clip != null;
			if (!mute && clip != null) Debug.Log("[audio] " + name + " plays " + clip.name + (loop ? " (loop)" : "") + " at volume " + volume.ToString("0.##"));
		}
		public void PlayOneShot(AudioClip c)
		{
			if (!mute && c != null) Debug.Log("[audio] " + name + " plays " + c.name + " at volume " + volume.ToString("0.##"));
		}
		public void Stop()
		{
			if (playing) Debug.Log("[audio] " + name + " stops");
			playing = false;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// The pivot is always taken as the centre. Unity derives rect from the pivot and the
		/// anchors.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}
	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";
	}
	public class Image : Graphic
	{
		public Sprite sprite;
	}
	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public float verticalNormalizedPosition = 1;
	}
	public class LayoutGroup : Behaviour
	{
		public RectOffset padding = new RectOffset();
	}
	public class HorizontalLayoutGroup : LayoutGroup { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}
