using System.Collections.Generic;
/// <summary>
/// Delivers an event to every registered handler of it whose component is active and enabled at
/// that moment.
/// </summary>
public static class EventManager {
    static List<KGBase> listeners = new List<KGBase>();
    internal static void AddListener(KGBase listener) {
        listeners.Add(listener);
    }
    internal static void RemoveListener(KGBase listener) {
        listeners.Remove(listener);
    }
    public static void TriggerEvent(Events eventName) {
        foreach (KGBase listener in listeners.FindAll(l => l.eventName == eventName)) {
            if (listener.owner.isActiveAndEnabled) {
                ((KGEvent)listener).action();
            }
        }
    }
    public static void TriggerEvent<T>(Events eventName, T value) {
        foreach (KGBase listener in listeners.FindAll(l => l.eventName == eventName)) {
            if (listener.owner.isActiveAndEnabled) {
                ((KGEvent<T>)listener).action(value);
            }
        }
    }
}
