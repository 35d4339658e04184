// Stand-in for the Unity engine (not Unity itself): maths, time, logging, saves, level loading and the
// plain components, with only the members that the game's scripts and example/ call.
using System;

namespace UnityEngine {

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() {
            return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion {
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf {
        public static float Abs(float f) { return Math.Abs(f); }
        /// <summary>
        /// Math.Clamp throws when min exceeds max, as with a negative pmax; Unity's Mathf.Clamp
        /// does not throw.
        /// </summary>
        public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
    }

    public static class Random {
        static readonly System.Random rng = new System.Random();

        // The top is excluded.
        public static int Range(int min, int max) { return rng.Next(min, max); }
    }

    public static class Time {
        // The host sets it each frame to its step times timeScale.
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs {
        static readonly System.Collections.Generic.Dictionary<string, int> keys = new System.Collections.Generic.Dictionary<string, int>();

        public static bool HasKey(string key) { return keys.ContainsKey(key); }
        public static int GetInt(string key) { return keys.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { keys[key] = value; }
        public static void DeleteAll() { keys.Clear(); }
    }

    public static class Application {
        public static string loadedLevelName { get; private set; }

        // Empties the scene; the host builds the level named here.
        public static void LoadLevel(string name) {
            foreach (GameObject g in GameObject.scene.ToArray()) Object.Destroy(g);
            loadedLevelName = name;
        }

        // There is no browser here.
        public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
    }

    public class Collider : Component {
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
    }

    public class Animation : Component {
        public string clip;

        /// <summary>
        /// Only records the name; Unity blends the clips, and its CrossFade leaves the clip
        /// property alone.
        /// </summary>
        public void CrossFade(string animation) { clip = animation; }
    }

    public class AudioSource : Component {
        /// <summary>
        /// Prints "sound " and the object's name where Unity would play the clip.
        /// </summary>
        public void Play() { Console.WriteLine("sound " + gameObject.name); }
    }

    public class GUITexture : Component {
        public Color color;
    }

    public class Sprite : Object {
    }
}

namespace UnityEngine.UI {

    public class Text : Component {
        public string text;
    }

    public class Image : Component {
        public Sprite sprite;
    }
}
