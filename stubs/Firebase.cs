// Stand-in for the Firebase SDK (app dependency check, anonymous auth, realtime database,
// analytics): the dependency check always answers Available; sign-in hands out a new anonymous user
// id unless a test switches the auth offline; the database is one in-memory JSON tree whose
// listeners are called synchronously on the writer's thread; analytics events are logged. The
// league server that works on this tree is not part of the stand-in: tests write its nodes.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase {
    public enum DependencyStatus {
        Available,
    }

    public static class FirebaseApp {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Auth {
    public class FirebaseUser {
        public string UserId { get; }
        public string DisplayName { get; }

        internal FirebaseUser(string userId) {
            UserId = userId;
            // Anonymous users have no display name.
            DisplayName = "";
        }
    }

    public class FirebaseAuth {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        static int userCount;

        /// <summary>
        /// Stand-in only: while true, every sign-in fails as it does without a network.
        /// </summary>
        public bool offline;

        /// <summary>
        /// A completed task with a new anonymous user, or a faulted one while offline.
        /// </summary>
        public Task<FirebaseUser> SignInAnonymouslyAsync() {
            if (offline) {
                return Task.FromException<FirebaseUser>(new Exception("A network error has occurred."));
            }
            userCount++;
            return Task.FromResult(new FirebaseUser("anon-user-" + userCount));
        }

        /// <summary>
        /// Nothing keeps the current user, so there is nothing to clear; the next sign-in makes a new
        /// anonymous user, as after a real sign-out.
        /// </summary>
        public void SignOut() {
        }

        internal static void Reset() {
            DefaultInstance.offline = false;
            userCount = 0;
        }
    }
}

namespace Firebase.Database {
    public class FirebaseDatabase {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        class Listener {
            public DatabaseReference reference;
            public EventHandler<ValueChangedEventArgs> handler;
        }

        // Sign-in callbacks may attach listeners from a thread-pool thread while a test writes.
        readonly object gate = new object();
        // Null for an empty tree. Writes copy the dictionaries along their path instead of changing
        // them, so a snapshot keeps the subtree it was given.
        object root;
        readonly List<Listener> listeners = new List<Listener>();

        public DatabaseReference RootReference {
            get { return new DatabaseReference(this, ""); }
        }

        public DatabaseReference GetReference(string path) {
            return RootReference.Child(path);
        }

        /// <summary>
        /// Stand-in only: delivers a database error to every listener at or under the path.
        /// </summary>
        public void RaiseError(string path, string message) {
            path = DatabaseReference.Join("", path);
            lock (gate) {
                foreach (Listener l in listeners.ToArray()) {
                    if (Within(l.reference.path, path) && listeners.Contains(l)) {
                        l.handler(l.reference, new ValueChangedEventArgs(null, new DatabaseError(message)));
                    }
                }
            }
        }

        internal static void Reset() {
            lock (DefaultInstance.gate) {
                DefaultInstance.root = null;
                DefaultInstance.listeners.Clear();
            }
        }

        internal void Listen(DatabaseReference reference, EventHandler<ValueChangedEventArgs> handler) {
            lock (gate) {
                var l = new Listener { reference = reference, handler = handler };
                listeners.Add(l);
                Notify(l);
            }
        }

        internal void Unlisten(DatabaseReference reference, EventHandler<ValueChangedEventArgs> handler) {
            lock (gate) {
                int i = listeners.FindLastIndex(l => l.reference.path == reference.path && l.handler == handler);
                if (i >= 0) {
                    listeners.RemoveAt(i);
                }
            }
        }

        internal void Set(string path, object value) {
            lock (gate) {
                root = With(root, Keys(path), 0, Plain(value));
                foreach (Listener l in listeners.ToArray()) {
                    bool related = Within(l.reference.path, path) || Within(path, l.reference.path);
                    // A handler may detach another listener; a detached one is not called.
                    if (related && listeners.Contains(l)) {
                        Notify(l);
                    }
                }
            }
        }

        void Notify(Listener l) {
            object node = root;
            foreach (string key in Keys(l.reference.path)) {
                node = node is Dictionary<string, object> dict && dict.TryGetValue(key, out object child) ? child : null;
            }
            l.handler(l.reference, new ValueChangedEventArgs(new DataSnapshot(node), null));
        }

        /// <summary>
        /// A copy of node with value put at keys[i..]; empty objects disappear, as in Firebase.
        /// </summary>
        static object With(object node, string[] keys, int i, object value) {
            if (i == keys.Length) {
                return value;
            }
            var dict = node is Dictionary<string, object> d ? new Dictionary<string, object>(d) : new Dictionary<string, object>();
            object child = With(dict.TryGetValue(keys[i], out object c) ? c : null, keys, i + 1, value);
            if (child == null) {
                dict.Remove(keys[i]);
            } else {
                dict[keys[i]] = child;
            }
            return dict.Count == 0 ? null : dict;
        }

        /// <summary>
        /// A fresh copy in the form Firebase stores and returns: objects as Dictionary&lt;string,
        /// object&gt;, whole numbers as long, other numbers as double, strings and bools as they are;
        /// null children and empty objects are dropped.
        /// </summary>
        internal static object Plain(object value) {
            switch (value) {
                case IDictionary<string, object> dict:
                    var copy = new Dictionary<string, object>();
                    foreach (var kv in dict) {
                        object v = Plain(kv.Value);
                        if (v != null) {
                            copy[kv.Key] = v;
                        }
                    }
                    return copy.Count == 0 ? null : copy;
                case int or long or short or byte or uint:
                    return Convert.ToInt64(value);
                case float or double:
                    double number = Convert.ToDouble(value);
                    return number == Math.Floor(number) ? (object)(long)number : number;
                default:
                    return value;
            }
        }

        static string[] Keys(string path) {
            return path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        }

        static bool Within(string inner, string outer) {
            return outer == "" || inner == outer || inner.StartsWith(outer + "/");
        }
    }

    public class DatabaseReference {
        readonly FirebaseDatabase database;
        internal readonly string path;

        internal DatabaseReference(FirebaseDatabase database, string path) {
            this.database = database;
            this.path = path;
        }

        public DatabaseReference Child(string name) {
            return new DatabaseReference(database, Join(path, name));
        }

        /// <summary>
        /// Writes the value (null removes the node); listeners have been called when this returns.
        /// </summary>
        public Task SetValueAsync(object value) {
            database.Set(path, value);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called with the current value on attach and after every write at, under or above the
        /// path.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged {
            add { database.Listen(this, value); }
            remove { database.Unlisten(this, value); }
        }

        internal static string Join(string path, string name) {
            return string.Join("/", (path + "/" + name).Split('/', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    public class ValueChangedEventArgs : EventArgs {
        public DataSnapshot Snapshot { get; }
        public DatabaseError DatabaseError { get; }

        internal ValueChangedEventArgs(DataSnapshot snapshot, DatabaseError error) {
            Snapshot = snapshot;
            DatabaseError = error;
        }
    }

    public class DatabaseError {
        public string Message { get; }

        internal DatabaseError(string message) {
            Message = message;
        }
    }

    public class DataSnapshot {
        readonly object value;

        internal DataSnapshot(object value) {
            this.value = value;
        }

        public bool Exists {
            get { return value != null; }
        }

        /// <summary>
        /// A fresh copy each time: Dictionary&lt;string, object&gt; for an object, long for a whole
        /// number; null when there is no data.
        /// </summary>
        public object Value {
            get { return FirebaseDatabase.Plain(value); }
        }

        public string GetRawJsonValue() {
            return value == null ? null : JsonSerializer.Serialize(value);
        }
    }
}

namespace Firebase.Analytics {
    public static class FirebaseAnalytics {
        public static void LogEvent(string name) {
            Debug.Log("FirebaseAnalytics event: " + name);
        }

        public static void LogEvent(string name, string parameterName, int parameterValue) {
            Debug.Log("FirebaseAnalytics event: " + name + " (" + parameterName + " = " + parameterValue + ")");
        }
    }
}
