// Stand-in for the Unity engine: UnityEngine.Object, ScriptableObject and Resources.
// Unity is not on this machine; this is a plain replacement that lets the game scripts run.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine {
    public class Object {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            if (aGone || bGone) {
                return aGone && bGone;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public static GameObject Instantiate(GameObject original) {
            return GameObject.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static GameObject Instantiate(GameObject original, Transform parent) {
            return GameObject.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            return GameObject.Clone(original, null, true, position, rotation);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) {
            return GameObject.Clone(original, parent, true, position, rotation);
        }

        /// <summary>
        /// Deferred to the end of the frame, as in Unity.
        /// </summary>
        public static void Destroy(Object obj) {
            Host.destroyQueue.Add(obj);
        }

        public override string ToString() {
            return name + " (" + GetType().Name + ")";
        }
    }

    public class ScriptableObject : Object {
    }

    public static class Resources {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter(), new PlaceholderConverter() },
        };

        /// <summary>
        /// Reads Resources/&lt;path&gt;.json beside the game assembly into a new T.
        /// </summary>
        public static T Load<T>(string path) where T : Object {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) {
                return null;
            }
            T asset = JsonSerializer.Deserialize<T>(File.ReadAllText(file), options);
            asset.name = path;
            return asset;
        }

        /// <summary>
        /// Art is missing: a GameObject named in the data becomes a blank placeholder prefab.
        /// </summary>
        class PlaceholderConverter : JsonConverter<GameObject> {
            public override GameObject Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) {
                return Host.Prefab(reader.GetString());
            }

            public override void Write(Utf8JsonWriter writer, GameObject value, JsonSerializerOptions options) {
                writer.WriteStringValue(value.name);
            }
        }
    }
}
