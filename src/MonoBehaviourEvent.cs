using UnityEngine;
/// <summary>
/// A component whose event handlers are heard while it is active and enabled, and dropped when it
/// is destroyed.
/// </summary>
public class MonoBehaviourEvent : MonoBehaviour {
    KGBase[] events = new KGBase[0];
    protected void RegisterEvents(params KGBase[] events) {
        this.events = events;
        foreach (KGBase e in events) {
            e.owner = this;
            EventManager.AddListener(e);
        }
    }
    void OnEnable() {
        onenable();
    }
    protected virtual void onenable() {
    }
    void OnDestroy() {
        foreach (KGBase e in events) {
            EventManager.RemoveListener(e);
        }
    }
}
