// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour, Transform, RectTransform and
// the coroutine yield instructions. Unity is not on this machine; this is a plain replacement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public bool CompareTag(string tag) {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>() {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>() {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component {
        internal bool isEnabled = true;

        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled != value) {
                    isEnabled = value;
                    Host.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled {
            get { return isEnabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;
        internal bool live;

        public Coroutine StartCoroutine(IEnumerator routine) {
            return Host.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// Plain hierarchy: a child's position is its parent's plus its localPosition.
    /// </summary>
    public class Transform : Component, IEnumerable {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position {
            // Position adds only the parent's position, ignoring its rotation and scale; Unity
            // rotates and scales the local position through every parent.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount {
            get { return children.Count; }
        }

        public void SetParent(Transform newParent) {
            SetParent(newParent, true);
        }

        /// <summary>
        /// Keeps world position and rotation but not scale, which Unity also preserves when
        /// worldPositionStays is true.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays) {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (parentTransform != null) {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null) {
                newParent.children.Add(this);
            }
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        /// <summary>
        /// Only direct children are matched, by exact name; Unity's Find also takes a path such as
        /// a/b.
        /// </summary>
        public Transform Find(string childName) {
            foreach (Transform child in children) {
                if (child.name == childName) {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves along the object's own axes, as Unity's default Space.Self.
        /// </summary>
        public void Translate(float x, float y, float z) {
            position += rotation * new Vector3(x, y, z);
        }

        public IEnumerator GetEnumerator() {
            return children.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// Every object's transform is a RectTransform here; rect is sized by sizeDelta and
    /// anchoredPosition is the local x and y.
    /// </summary>
    public class RectTransform : Transform {
        public Vector2 sizeDelta;

        public Rect rect {
            get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
        }

        public Vector2 anchoredPosition {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class YieldInstruction {
    }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object current;
        internal int yieldFrame;
        internal int endFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }

    public sealed class WaitUntil : YieldInstruction {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) {
            this.predicate = predicate;
        }
    }
}
