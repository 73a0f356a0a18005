// Stand-in for the Unity engine's player loop, and UnityEngine.Time. Host is not Unity API: it is the
// loop of this stand-in that the example and the tests call to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
    public static class Time {
        public static float time {
            // Advances only when Host.Step runs, by 0.02 per frame, unlike Unity, where it follows
            // the real clock.
            get { return Host.time; }
        }

        public static float deltaTime {
            // Always 0.02 in this stub, unlike Unity, where it is the measured length of the last
            // frame.
            get { return Host.frameTime; }
        }
    }

    public static class Host {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        public const float frameTime = 0.02f;
        internal static float time;
        static int frameCount;
        static bool inStep;
        static bool inEndPhase;

        /// <summary>
        /// A GameObject that is an asset, as a prefab is: its scripts get no calls until it is
        /// instantiated.
        /// </summary>
        public static GameObject Prefab(string name) {
            GameObject prefab = new GameObject(name);
            prefab.isAsset = true;
            return prefab;
        }

        /// <summary>
        /// Runs frames: Start for new scripts, Update, coroutines, end of frame, then the deferred
        /// destroys.
        /// </summary>
        public static void Step(int frames = 1) {
            for (int i = 0; i < frames; i++) {
                frameCount++;
                time = (float)(frameCount * (double)frameTime);
                inStep = true;
                foreach (MonoBehaviour m in LiveScripts()) {
                    if (m.live && !m.started) {
                        m.started = true;
                        Call(m, "Start");
                    }
                }
                foreach (MonoBehaviour m in LiveScripts()) {
                    if (m.live && m.started) {
                        Call(m, "Update");
                    }
                }
                RunCoroutines();
                inEndPhase = true;
                RunCoroutines();
                inEndPhase = false;
                inStep = false;
                DestroyQueued();
            }
        }

        public static void Run(float seconds) {
            Step((int)Math.Ceiling(seconds / frameTime - 0.001));
        }

        /// <summary>
        /// Ends the scene and clears every stand-in's saved and static state, for a fresh start.
        /// </summary>
        public static void Reset() {
            foreach (GameObject go in objects.ToArray()) {
                if (!go.destroyed && go.transform.parent == null) {
                    try {
                        DestroyNow(go);
                    } catch (Exception) {
                        // A half-built scene of a failed run is torn down regardless.
                    }
                }
            }
            foreach (GameObject go in objects) {
                go.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            running.Clear();
            frameCount = 0;
            time = 0;
            PlayerPrefs.DeleteAll();
            Random.InitState(0);
            Screen.currentResolution = new Resolution { width = 1080, height = 1920, refreshRate = 60 };
            QualitySettings.SetQualityLevel(0);
            Soomla.Store.SoomlaStore.Reset();
            Ads.RewardedAds.Reset();
            Firebase.Auth.FirebaseAuth.Reset();
            Firebase.Database.FirebaseDatabase.Reset();
        }

        static List<MonoBehaviour> LiveScripts() {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray()) {
                if (go.activeInHierarchy) {
                    foreach (Component c in go.components) {
                        if (c is MonoBehaviour m) {
                            scripts.Add(m);
                        }
                    }
                }
            }
            return scripts;
        }

        internal static void Activate(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                if (c is MonoBehaviour m && go.activeInHierarchy) {
                    Enable(m);
                }
            }
            foreach (Transform child in go.transform) {
                if (child.gameObject.activeInHierarchy) {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                if (c is MonoBehaviour m) {
                    StopCoroutines(m);
                    Disable(m);
                }
            }
            foreach (Transform child in go.transform) {
                if (child.gameObject.activeSelf) {
                    Deactivate(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Awake once, when the object is first active; then OnEnable if the script is enabled.
        /// </summary>
        internal static void Enable(MonoBehaviour m) {
            if (!m.awoken) {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (m.isEnabled && !m.live && m.gameObject.activeInHierarchy) {
                m.live = true;
                Call(m, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour m) {
            if (m.live) {
                m.live = false;
                Call(m, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b) {
            if (b is MonoBehaviour m) {
                if (!m.isEnabled) {
                    Disable(m);
                } else if (m.gameObject.activeInHierarchy) {
                    Enable(m);
                }
            }
        }

        static void DestroyQueued() {
            while (destroyQueue.Count > 0) {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed) {
                    continue;
                }
                if (o is GameObject go) {
                    DestroyNow(go);
                } else if (o is Component c) {
                    if (c is MonoBehaviour m) {
                        StopCoroutines(m);
                        Disable(m);
                        if (m.awoken) {
                            Call(m, "OnDestroy");
                        }
                    }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }
        }

        static void DestroyNow(GameObject go) {
            if (go.activeInHierarchy) {
                Deactivate(go);
            }
            Kill(go);
            go.transform.SetParent(null, false);
        }

        static void Kill(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                if (c is MonoBehaviour m && m.awoken) {
                    Call(m, "OnDestroy");
                }
                c.destroyed = true;
            }
            foreach (Transform child in go.transform) {
                Kill(child.gameObject);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void Call(MonoBehaviour m, string name) {
            Invoke(m, Find(m.GetType(), name, 0), new object[0]);
        }

        internal static void Call(MonoBehaviour m, string name, object arg) {
            MethodInfo method = Find(m.GetType(), name, 1);
            if (method != null) {
                Invoke(m, method, new object[] { arg });
            } else {
                Call(m, name);
            }
        }

        /// <summary>
        /// As Unity, takes the most derived declaration of the name, private ones too.
        /// </summary>
        static MethodInfo Find(Type type, string name, int parameters) {
            (Type, string, int) key = (type, name, parameters);
            if (!methods.TryGetValue(key, out MethodInfo found)) {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (method.Name == name && method.GetParameters().Length == parameters) {
                            found = method;
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        static void Invoke(MonoBehaviour m, MethodInfo method, object[] args) {
            if (method == null) {
                return;
            }
            object result;
            try {
                result = method.Invoke(m, args);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine) {
                StartCoroutine(m, routine);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner) {
            running.RemoveAll(co => co.owner == owner);
        }

        /// <summary>
        /// Runs the routine to its next yield; a WaitUntil already met or a finished nested
        /// coroutine does not wait.
        /// </summary>
        static void Advance(Coroutine co) {
            while (co.routine.MoveNext()) {
                object y = co.routine.Current;
                if ((y is WaitUntil until && until.predicate()) || (y is Coroutine child && child.done)) {
                    continue;
                }
                co.current = y;
                co.yieldFrame = frameCount;
                co.endFrame = inStep && !inEndPhase ? frameCount : frameCount + 1;
                if (y is WaitForSeconds wait) {
                    co.resumeTime = time + wait.seconds;
                }
                return;
            }
            co.done = true;
            running.Remove(co);
        }

        static void RunCoroutines() {
            foreach (Coroutine co in running.ToArray()) {
                if (running.Contains(co) && Ready(co)) {
                    Advance(co);
                }
            }
        }

        static bool Ready(Coroutine co) {
            object y = co.current;
            if (y is Coroutine child) {
                return child.done;
            }
            if (y is WaitForEndOfFrame) {
                return inEndPhase && frameCount >= co.endFrame;
            }
            if (inEndPhase || frameCount <= co.yieldFrame) {
                return false;
            }
            if (y is WaitForSeconds) {
                return time >= co.resumeTime - 0.0001f;
            }
            if (y is WaitUntil until) {
                return until.predicate();
            }
            return true;
        }
    }
}
