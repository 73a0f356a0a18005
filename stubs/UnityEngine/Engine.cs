// Stand-in for the Unity engine's services: Debug, Application, Screen, QualitySettings, PlayerPrefs
// (in memory), Social, the renderer, physics, animation and audio components, and the inspector
// attributes. Unity is not on this machine; this is a plain replacement that lets the scripts run.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
        }

        public static void LogFormat(string format, params object[] args) {
            Console.WriteLine(format, args);
        }
    }

    public static class Application {
        public static string version {
            get { return "1.0"; }
        }

        /// <summary>
        /// No browser or store app here: the request is logged.
        /// </summary>
        public static void OpenURL(string url) {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Screen {
        public static Resolution currentResolution = new Resolution { width = 1080, height = 1920, refreshRate = 60 };

        public static Resolution[] resolutions {
            get {
                return new Resolution[] {
                    new Resolution { width = 540, height = 960, refreshRate = 60 },
                    new Resolution { width = 720, height = 1280, refreshRate = 60 },
                    new Resolution { width = 1080, height = 1920, refreshRate = 60 },
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen) {
            currentResolution = new Resolution { width = width, height = height, refreshRate = 60 };
        }
    }

    public static class QualitySettings {
        static int level;

        public static void SetQualityLevel(int index) {
            level = index;
        }

        public static int GetQualityLevel() {
            return level;
        }
    }

    public static class PlayerPrefs {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) {
            return values.TryGetValue(key, out object v) ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value) {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "") {
            return values.TryGetValue(key, out object v) ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value) {
            values[key] = value;
        }

        public static void DeleteAll() {
            values.Clear();
        }
    }

    /// <summary>
    /// The platform's game services UI is not here: showing it is logged.
    /// </summary>
    public static class Social {
        public static void ShowLeaderboardUI() {
            Debug.Log("Social: leaderboard UI");
        }

        public static void ShowAchievementsUI() {
            Debug.Log("Social: achievements UI");
        }
    }

    public class Material : Object {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component {
        public Material sharedMaterial;
    }

    public class Collider : Component {
    }

    /// <summary>
    /// No animation runs here.
    /// </summary>
    public class Animator : Behaviour {
        public void SetTrigger(string name) {
        }
    }

    /// <summary>
    /// No sound is made here; playing marks the source as playing.
    /// </summary>
    public class AudioSource : Behaviour {
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute {
        public RequireComponent(Type type) {
        }
    }
}
