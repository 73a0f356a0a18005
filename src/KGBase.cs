using UnityEngine;
/// <summary>
/// A handler of one event; the owner is the component that registered it.
/// </summary>
public abstract class KGBase {
    public Events eventName;
    public MonoBehaviour owner;
    protected KGBase(Events eventName) {
        this.eventName = eventName;
    }
}
