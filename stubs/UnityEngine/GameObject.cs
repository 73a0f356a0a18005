// Stand-in for the Unity engine: GameObject, with Instantiate's cloning.
// Unity is not on this machine; this is a plain replacement that lets the game scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool active = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) {
            this.name = name;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf {
            get { return active; }
        }

        public bool activeInHierarchy {
            get {
                if (!active || destroyed) {
                    return false;
                }
                Transform parent = transform.parent;
                return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (active == value) {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) {
                Host.Activate(this);
            } else if (was && !activeInHierarchy) {
                Host.Deactivate(this);
            }
        }

        public bool CompareTag(string value) {
            return tag == value;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T found) {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>() {
            List<T> found = new List<T>();
            foreach (Component c in components) {
                if (c is T t) {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Depth first, this object included.
        /// </summary>
        public T GetComponentInChildren<T>() {
            // Inactive objects, this one and its children, are searched too; Unity's default
            // GetComponentInChildren skips components on inactive objects.
            T own = GetComponent<T>();
            if (own != null) {
                return own;
            }
            foreach (Transform child in transform) {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) {
                Host.Enable(behaviour);
            }
            return component;
        }

        /// <summary>
        /// Calls the named method, private ones too, on every script of this object; this is how
        /// the engine delivers OnTriggerEnter.
        /// </summary>
        public void SendMessage(string methodName, object value) {
            foreach (Component c in components.ToArray()) {
                if (c is MonoBehaviour behaviour) {
                    Host.Call(behaviour, methodName, value);
                }
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent, bool place, Vector3 position, Quaternion rotation) {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(original, map);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component c && !(c is Transform)) {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            if (parent != null) {
                clone.transform.SetParent(parent, place);
            }
            if (place) {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            if (clone.activeInHierarchy) {
                Host.Activate(clone);
            }
            return clone;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.active = original.active;
            RectTransform from = (RectTransform)original.transform;
            RectTransform to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            map[original] = copy;
            map[from] = to;
            foreach (Component c in original.components) {
                if (c is Transform) {
                    continue;
                }
                Component k = (Component)Activator.CreateInstance(c.GetType());
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in original.transform) {
                CopyTree(child.gameObject, map).transform.SetParent(to, false);
            }
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: public and [SerializeField] fields, references into the
        /// cloned hierarchy pointing at their clones.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
            if (from is Behaviour b) {
                ((Behaviour)to).isEnabled = b.isEnabled;
            }
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Readonly public fields and public fields of types Unity does not serialize,
                    // such as a Dictionary, are copied here, the latter as the very same instance;
                    // Unity skips both, leaving the clone's field initializers in place.
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object o) {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array) {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType) {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
