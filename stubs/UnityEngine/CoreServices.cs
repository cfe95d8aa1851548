// Stand-in for the Unity engine's services: time, input, log, application, PlayerPrefs (kept in a
// file under Application.persistentDataPath, which the environment variable GAME_DATA_PATH sets),
// Resources (data assets from Resources/<name>.json, blank placeholders for art and sound, blank
// prefabs for pages), the blank-prefab filling that stands in for scenes and prefabs, and scenes
// built by what the host registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The fixed step of one frame.</summary>
		public static float step = 1f / 60f;
		public static float deltaTime { get { return step * timeScale; } }
		public static float unscaledDeltaTime { get { return step; } }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float timeScale = 1f;
		public static int frameCount { get { return Engine.frameCount; } }
		internal static void Advance() { time += deltaTime; unscaledTime += step; }
		internal static void Reset() { time = 0f; unscaledTime = 0f; timeScale = 1f; }
	}

	public enum KeyCode { Escape, N }

	/// <summary>Answers what the host pressed for the current frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<int> buttons = new HashSet<int>();

		public static void PressKey(KeyCode key) { keys.Add(key); }
		public static void PressMouse(int button = 0) { buttons.Add(button); }
		internal static void EndFrame() { keys.Clear(); buttons.Clear(); }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
	}

	public static class Debug
	{
		/// <summary>Where the game's log goes; the console unless the host or a test points it elsewhere.</summary>
		public static Action<string> output = Console.WriteLine;
		public static void Log(object message) { output?.Invoke(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Log(message); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RhythmBattle");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static string version = "1.0";
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool runInBackground;
		public static int targetFrameRate = 60;
		public static bool quitRequested { get; private set; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
		internal static void Reset() { quitRequested = false; }
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int sleepTimeout;
	}

	/// <summary>Preferences kept in one JSON file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		/// <summary>Read from the file once a run (Engine.Reset forgets them).</summary>
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return values;
			}
		}

		static void Set(string key, string value) { Values[key] = value; Save(); }
		static string Get(string key) { return Values.TryGetValue(key, out string v) ? v : null; }

		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key); return v != null && int.TryParse(v, out int n) ? n : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
		internal static void Reset() { values = null; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public void SetColor(string n, Color c) { props[n] = c; }
		public void SetFloat(string n, float f) { props[n] = f; }
	}

	/// <summary>A clip's samples, interleaved by channel. A blank placeholder is one second of silence.</summary>
	public class AudioClip : Object
	{
		float[] data;
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public int samples { get { return data.Length / Math.Max(1, channels); } }
		public float length { get { return (float)samples / frequency; } }
		public bool loadInBackground;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}
		public bool GetData(float[] buffer, int offsetSamples)
		{
			for (int i = 0; i < buffer.Length; i++)
			{
				int j = offsetSamples * channels + i;
				buffer[i] = j < data.Length ? data[j] : 0f;
			}
			return true;
		}
		public bool SetData(float[] buffer, int offsetSamples)
		{
			Array.Copy(buffer, 0, data, offsetSamples * channels, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
			return true;
		}
	}

	/// <summary>Plays a clip in time: its position advances with the frames, by its pitch, and it stops at the clip's end unless it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float time;
		public bool isPlaying { get; private set; }
		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
			set { time = clip == null ? 0f : (float)value / clip.frequency; }
		}

		public void Play() { if (clip == null) return; if (!isPlaying && time >= clip.length) time = 0f; isPlaying = true; EnsureClock(); }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; time = 0f; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }

		void EnsureClock()
		{
			if (gameObject.GetComponent<AudioClock>() == null) gameObject.AddComponent<AudioClock>();
		}

		internal void Advance(float dt)
		{
			if (!isPlaying || clip == null) return;
			time += dt * pitch;
			if (time >= clip.length)
			{
				if (loop) time -= clip.length;
				else { time = clip.length; isPlaying = false; }
			}
		}
	}

	/// <summary>Moves the audio sources of its object forward each frame.</summary>
	public class AudioClock : MonoBehaviour
	{
		void Update()
		{
			foreach (AudioSource a in GetComponents<AudioSource>()) a.Advance(Time.deltaTime);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material _material;
		public Material material { get { return _material ?? (_material = new Material(Shader.Find("Standard"))); } set { _material = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		internal bool emitting = true;
		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public bool enabled { get { return ps.emitting; } set { ps.emitting = value; } }
		}
		public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Camera : Behaviour { }

	/// <summary>
	/// Resources.Load: a data asset (a ScriptableObject) is read from Resources/&lt;name&gt;.json beside
	/// the program; a page or element class name gives its blank prefab; art and sound give a blank
	/// placeholder of that name.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			if (cache.TryGetValue((path, type), out Object o)) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				string file = Path.Combine(Folder, path + ".json");
				if (!File.Exists(file)) return null;
				o = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, json);
			}
			else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
			{
				Type component = Prefab.FindType(name);
				if (component == null) return null;
				GameObject prefab = Prefab.Blank(component);
				o = type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
			}
			else if (type == typeof(AudioClip)) o = AudioClip.Create(name, 44100, 1, 44100, false);
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D();
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			cache[(path, type)] = o;
			return o;
		}

		internal static void Reset() { cache.Clear(); }
	}

	/// <summary>
	/// The stand-in for scenes and prefabs, which are not written: a component's null serialized
	/// fields (public or [SerializeField], not hidden from the inspector) get a new child object
	/// holding a component of the field's type, filled the same way; GameObject fields a new child;
	/// arrays and lists ArrayLength such elements; a data-asset field its loaded asset.
	/// </summary>
	public static class Prefab
	{
		public static int ArrayLength = 10;
		public static int MaxDepth = 4;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
				.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
			types[name] = t;
			return t;
		}

		/// <summary>A prefab asset: an object outside the scene holding the component, filled, then set up as the host decided.</summary>
		public static GameObject Blank(Type type)
		{
			GameObject go = new GameObject(type.Name);
			go.isAsset = true;
			Component c = go.AddComponent(type);
			Fill(c, 0);
			if (setups.TryGetValue(type, out Action<Component> setup)) setup(c);
			return go;
		}

		static readonly Dictionary<Type, Action<Component>> setups = new Dictionary<Type, Action<Component>>();

		/// <summary>What the host decides for a prefab that the filling cannot know (such as a text sitting in a panel of its own); run on each blank prefab of T after it is filled.</summary>
		public static void Setup<T>(Action<T> setup) where T : Component { setups[typeof(T)] = c => setup((T)c); }

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsDefined(typeof(HideInInspector)))
						yield return f;
		}

		static bool IsSceneType(Type t) { return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract); }

		static Object NewChild(Component owner, Type t, string name, int depth)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(owner.transform, false);
			if (t == typeof(GameObject)) return child;
			Component c = t == typeof(Transform) || t == typeof(RectTransform) ? child.transform : child.AddComponent(t);
			if (depth < MaxDepth) Fill(c, depth + 1);
			return c;
		}

		public static void Fill(Component c, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				object value = f.GetValue(c);
				Type t = f.FieldType;
				if (value != null && !(value is Object o && o == null)) continue;
				if (IsSceneType(t)) f.SetValue(c, NewChild(c, t, f.Name, depth));
				else if (typeof(ScriptableObject).IsAssignableFrom(t)) f.SetValue(c, Resources.Load(t.Name, t));
				else if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray)
				{
					Type e = t.GetElementType();
					Array a = Array.CreateInstance(e, IsSceneType(e) ? ArrayLength : 0);
					for (int i = 0; i < a.Length; i++) a.SetValue(NewChild(c, e, f.Name + i, depth), i);
					f.SetValue(c, a);
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					Type e = t.GetGenericArguments()[0];
					IList list = (IList)Activator.CreateInstance(t);
					if (IsSceneType(e)) for (int i = 0; i < ArrayLength; i++) list.Add(NewChild(c, e, f.Name + i, depth));
					f.SetValue(c, list);
				}
			}
		}

		/// <summary>Copies a component's fields into its copy; objects inside the copied tree map to their copies.</summary>
		internal static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
					if (t == typeof(Behaviour) && f.Name.Contains("enabled") == false) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) copy.Add(Remap(e, map));
				return copy;
			}
			return v;
		}
	}

	public static partial class Engine
	{
		static int deferred;
		internal static bool Deferred { get { return deferred > 0; } }

		/// <summary>
		/// Runs a scene's build: the objects made meanwhile wake only when it ends, in the order they
		/// were made, as a loaded scene's objects do.
		/// </summary>
		public static void Build(Action build)
		{
			HashSet<GameObject> before = new HashSet<GameObject>(roots);
			deferred++;
			try { build(); }
			finally { deferred--; }
			foreach (GameObject go in roots.ToArray())
				if (!before.Contains(go) && go.activeInHierarchy) Activate(go);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name;
	}

	/// <summary>Scenes are built by what the host registered under their names.</summary>
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pending;
		static AsyncOperation pendingOp;
		static string active = "";

		public static void Register(string name, Action build) { scenes[name] = build; }
		public static Scene GetActiveScene() { return new Scene { name = active }; }

		/// <summary>Loads at the end of the frame, as the engine does.</summary>
		public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
		public static void LoadScene(string name, LoadSceneMode mode)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
			pending = name;
		}
		public static AsyncOperation LoadSceneAsync(string name)
		{
			LoadScene(name);
			pendingOp = new AsyncOperation();
			return pendingOp;
		}

		/// <summary>Destroys every root object not kept by DontDestroyOnLoad and builds the scene.</summary>
		public static void LoadNow(string name)
		{
			foreach (GameObject go in Engine.roots.ToArray())
				if (!go.keep && !go.isAsset) Object.DestroyImmediate(go);
			active = name;
			Engine.Build(scenes[name]);
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			string name = pending;
			AsyncOperation op = pendingOp;
			pending = null;
			pendingOp = null;
			LoadNow(name);
			if (op != null) op.isDone = true;
		}

		internal static void Reset() { pending = null; pendingOp = null; active = ""; }
	}
}
