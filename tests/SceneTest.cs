using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene with fresh saved state, and builds what it needs the way a scene
/// loads: fields set while inactive, then activated.
/// </summary>
public abstract class SceneTest : IDisposable {
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();

    protected SceneTest() {
        Host.Reset();
        Console.SetOut(log);
    }

    public void Dispose() {
        Console.SetOut(console);
        Host.Reset();
    }

    protected string Log {
        get { return log.ToString(); }
    }

    /// <summary>
    /// An inactive object: add components and set their fields, then SetActive(true).
    /// </summary>
    protected static GameObject Inactive(string name) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    protected static T Add<T>(string name) where T : Component, new() {
        return new GameObject(name).AddComponent<T>();
    }

    protected static T Child<T>(GameObject parent, string name) where T : Component, new() {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    protected static Button ButtonWithText(string name) {
        Button button = Add<Button>(name);
        Child<Text>(button.gameObject, name + " text");
        return button;
    }
}
