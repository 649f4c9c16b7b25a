// Stand-in for Unity's runtime services the scripts call: Time, coroutine yields, Input, PlayerPrefs,
// Physics, lights and render/quality settings, Animator, audio, sprites, Gizmos and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Fixed: every frame is a tenth of a second of game time.</summary>
        public static float deltaTime => 0.1f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public enum KeyCode
    {
        None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304
    }

    public static class Input
    {
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>True in the one frame after the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Reads the same set as GetKeyDown, so a key counts as held only in the single frame after
        /// PressKey; Unity's GetKey stays true on every frame the key is held down.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);

        /// <summary>Stand-in only: the key goes down at the next frame and is held during it.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void BeginFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
        }
    }

    /// <summary>
    /// Kept in the JSON file named by PLAYERPREFS_FILE (default PlayerPrefs.json in the working folder),
    /// read at first use and written on each change, as {"Int": {}, "Float": {}, "String": {}}.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, Dictionary<string, JsonElement>> store;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";

        private static Dictionary<string, JsonElement> Kind(string kind)
        {
            if (store == null)
            {
                store = File.Exists(FilePath) && new FileInfo(FilePath).Length > 0
                    ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, Dictionary<string, JsonElement>>();
            }
            if (!store.TryGetValue(kind, out var values))
                store[kind] = values = new Dictionary<string, JsonElement>();
            return values;
        }

        private static void Set(string kind, string key, object value)
        {
            Kind(kind)[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static int GetInt(string key, int defaultValue = 0) => Kind("Int").TryGetValue(key, out var v) ? v.GetInt32() : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Kind("Float").TryGetValue(key, out var v) ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Kind("String").TryGetValue(key, out var v) ? v.GetString() : defaultValue;
        public static void SetInt(string key, int value) => Set("Int", key, value);
        public static void SetFloat(string key, float value) => Set("Float", key, value);
        public static void SetString(string key, string value) => Set("String", key, value);
        public static bool HasKey(string key) => new[] { "Int", "Float", "String" }.Any(kind => Kind(kind).ContainsKey(key));
        /// <summary>
        /// Does nothing here because each Set already writes the whole file; Unity's Save is what
        /// writes changed prefs to disk.
        /// </summary>
        public static void Save() { }

        internal static void Reset() => store = null;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider : Component { }

    public static class Physics
    {
        /// <summary>The colliders of active objects on a layer in the mask whose position lies within the radius.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Engine.Objects.Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0
                    && Vector3.Distance(go.transform.position, position) <= radius)
                .SelectMany(go => go.components.OfType<Collider>()).ToArray();
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    public static class QualitySettings
    {
        private static int level;

        public static void SetQualityLevel(int index) => level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: the triggers set so far, for the host to show.</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        /// <summary>Plays the clip once: here, its name is printed.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
            else
                Debug.Log("Sound: " + clip.name);
        }
    }

    /// <summary>A named blank placeholder.</summary>
    public class Sprite : Object { }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Draws nothing here; Unity draws a wireframe sphere in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute() { }
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
