// Stand-in for the rest of the Unity engine that the scripts call: Application and scene loads,
// PlayerPrefs (kept in a file the host names), Debug, audio, the animator (with the host-set
// events that stand in for an animator controller's animation events), particles, renderers,
// text, sprites and the attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel => Engine.loadedLevel;
        public static void LoadLevel(string name) => Engine.RequestLoad(Engine.SceneIndex(name));
        public static void LoadLevel(int index) => Engine.RequestLoad(index);
        public static AsyncOperation LoadLevelAsync(string name) => Engine.pendingAsync = new AsyncOperation { scene = Engine.SceneIndex(name) };
        public static void Quit() { Engine.QuitRequested = true; Engine.Print("Application.Quit"); }
        public static void OpenURL(string url) => Engine.Print("OpenURL " + url);
    }

    // Loads over a few frames; progress stops at 0.9 until allowSceneActivation is set.
    public class AsyncOperation : YieldInstruction
    {
        internal int scene;
        public bool allowSceneActivation = true;
        public float progress { get; private set; }
        internal void Advance()
        {
            progress = Math.Min(0.9f, progress + 0.3f);
            if (progress < 0.9f || !allowSceneActivation) return;
            progress = 1f;
            Engine.RequestLoad(scene);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
    }

    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
        static string file;

        // Reads the file the host names (or starts empty); every change is written back at once.
        public static void Load(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length == 3) values[p[0]] = p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)int.Parse(p[2]);
            }
        }
        public static IEnumerable<string> Lines => values.Select(v => v.Key + " = " + Format(v.Value));
        static string Format(object v) => v is float f ? f.ToString(CultureInfo.InvariantCulture) : v.ToString();
        static void Save()
        {
            if (file != null) File.WriteAllLines(file, values.Select(v => v.Key + "\t" + (v.Value is float ? "f" : "i") + "\t" + Format(v.Value)));
        }
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    // Plays in real time: isPlaying holds until the clip's length has passed, or while looping.
    public class AudioSource : Behaviour
    {
        float startedAt;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy && clip != null
            && (loop || Time.realtimeSinceStartup - startedAt < clip.length);
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) { Engine.Print("Can not play a disabled audio source"); return; }
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }
        public void Stop() => playing = false;
    }

    // Bools as Unity's animator keeps them. AddEvent is the stand-in of an animator controller's
    // animation event: when the bool is set to the value (or, with no bool, when the animator is
    // enabled), the message is sent to this object after the given seconds.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<(string boolName, bool value, float seconds, string message)> events = new List<(string, bool, float, string)>();
        public void AddEvent(string boolName, bool value, float seconds, string message) => events.Add((boolName, value, seconds, message));
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value)
        {
            if (GetBool(name) == value) { bools[name] = value; return; }
            bools[name] = value;
            Fire(name, value);
        }
        internal override void OnEnabled() => Fire(null, true);
        void Fire(string name, bool value)
        {
            foreach (var e in events.Where(e => e.boolName == name && e.value == value)) Engine.AddMessage(this, e.message, e.seconds);
        }
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 1f;
        public float time { get; private set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (restart) time = 0;
            time += t;
            isPlaying = false;
        }
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Blank: a size and a name, no pixels.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public class ExecuteInEditMode : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.EventSystems
{
    // Named by a using in the scripts; none of its members are called.
    public class EventSystem : UnityEngine.MonoBehaviour { }
}
