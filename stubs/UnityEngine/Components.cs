// Stand-in for the Unity engine, not the engine's code: camera, canvas, renderers, animator, audio,
// assets, screen, cursor, input, log and saved settings, written from the calls in src/. What starts
// playing is printed (the stand-in for the speakers), and so is a change of cursor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal interface ITick { void Tick(); }

    public sealed class Camera : Behaviour
    {
        internal float orthographicSize = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The first active camera tagged MainCamera
        public static Camera main => Player.ActiveObjects().Select(g => g.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.enabled && c.gameObject.CompareTag("MainCamera"));

        // An orthographic camera: the view is 2 x orthographicSize high and as wide as its share of the screen
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float height = 2f * orthographicSize;
            float width = height * (Screen.width * rect.width) / (Screen.height * rect.height);
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * width, c.y + (p.y - 0.5f) * height, c.z + p.z);
        }
    }

    // A screen-space canvas: its rectangle covers the screen, centred on it
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        public Camera worldCamera { get; set; }

        internal override void Added()
        {
            var r = (RectTransform)transform;
            r.sizeDelta = new Vector2(Screen.width, Screen.height);
            r.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Collider2D : Behaviour { }
    public sealed class BoxCollider2D : Collider2D { }

    public sealed class Animator : Behaviour, ITick
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<(string trigger, float time, string function, string intParameter)> events = new List<(string, float, string, string)>();
        [NonSerialized] readonly List<(float time, string function, string intParameter)> due = new List<(float, string, string)>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            foreach (var e in events)
                if (e.trigger == name) due.Add((Time.time + e.time, e.function, e.intParameter));
        }

        // Stand-in only: an event of the clip that the trigger plays, as the scene gave it. It calls
        // the named method on this object's scripts, with the int parameter's value if it takes one.
        public void AddEvent(string trigger, float time, string function, string intParameter = null) =>
            events.Add((trigger, time, function, intParameter));

        void ITick.Tick()
        {
            if (!isActiveAndEnabled) { due.Clear(); return; }
            foreach (var e in due.Where(e => Time.time >= e.time - 0.0001f).ToList())
            {
                due.Remove(e);
                object[] args = e.intParameter == null ? null : new object[] { parameters.TryGetValue(e.intParameter, out var v) ? v : 0 };
                Player.SendMessage(gameObject, e.function, args);
            }
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour, ITick
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        // Plays from the current time
        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            Console.WriteLine(time > 0f ? $"♪ {clip.name} from {time:0.0} s" : $"♪ {clip.name}");
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) Console.WriteLine($"♪ {clip.name} (volume {volume * volumeScale:0.00})");
        }

        void ITick.Tick()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time < clip.length) return;
            if (loop) time -= clip.length;
            else Stop();
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        // 100 pixels to a world unit
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f)) };
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        static Texture2D current;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            if (texture == current) return;
            current = texture;
            Console.WriteLine($"cursor: {(texture == null ? "system" : texture.name)}");
        }

        internal static void Reset() => current = null;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    public static class Application
    {
        public static void Quit() => Player.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    // Kept in Player.PrefsFile, one "key=value" a line, read at the first call of a run
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(Player.PrefsFile)
            ? File.ReadAllLines(Player.PrefsFile).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;

        public static float GetFloat(string key, float defaultValue) =>
            Values.TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Player.PrefsFile)));
            File.WriteAllLines(Player.PrefsFile, Values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Reload() => values = null;
    }

    public static class RectTransformUtility
    {
        // For a screen-space canvas: the point relative to the rectangle's pivot
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
