// A stand-in for the Unity engine: the objects that src/ shows or plays, drawn as console lines,
// with Random and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // The renderer: a change prints one line with the game time; the same value again prints
        // nothing.
        protected void Change<T>(ref T field, T value, string shown)
        {
            if(!Equals(field, value)){
                field = value;
                Show(shown);
            }
        }

        protected void Show(string shown)
        {
            Console.WriteLine(Engine.time.ToString("F2") + " " + name + ": " + shown);
        }
    }

    public class GameObject : Object
    {
        bool active = true;

        public bool activeSelf { get { return active; } }

        public void SetActive(bool value)
        {
            Change(ref active, value, value ? "shown" : "hidden");
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Object
    {
        public AudioClip clip;

        public void Play()
        {
            Show("plays " + clip.name);
        }
    }

    public class Animator : Object
    {
        readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        public void SetBool(string flag, bool value)
        {
            flags.TryGetValue(flag, out var old);
            flags[flag] = value;
            if(old != value){
                Show(flag + " " + value);
            }
        }
    }

    public static class Random
    {
        // The upper bound is excluded.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return System.Random.Shared.Next(minInclusive, maxExclusive);
        }
    }

    /// <summary>
    /// Kept as key=value lines in a plain text file, read on each call.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Read()
        {
            var prefs = new Dictionary<string, int>();
            if(File.Exists(path)){
                foreach(var line in File.ReadAllLines(path)){
                    var pair = line.Split('=');
                    prefs[pair[0]] = int.Parse(pair[1]);
                }
            }
            return prefs;
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            Read().TryGetValue(key, out var value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Object
    {
        Sprite shown;

        /// <summary>
        /// Setting a null sprite throws here when its name is read, unlike Unity, whose Image
        /// accepts null.
        /// </summary>
        public Sprite sprite { get { return shown; } set { Change(ref shown, value, value.name); } }
    }

    public class Button : Object
    {
        bool on = true;

        public bool enabled { get { return on; } set { Change(ref on, value, value ? "enabled" : "disabled"); } }
    }

    public class Slider : Object
    {
        float max, current;

        public float maxValue { get { return max; } set { Change(ref max, value, "max " + value); } }
        /// <summary>
        /// The value is kept exactly as set, unlike Unity's Slider, which clamps it between
        /// minValue and maxValue.
        /// </summary>
        public float value { get { return current; } set { Change(ref current, value, "value " + value); } }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Object
    {
        string shown;

        public string text { get { return shown; } set { Change(ref shown, value, value); } }
    }
}
