using System;
/// <summary>
/// A handler of an event that carries a value of type T.
/// </summary>
public class KGEvent<T> : KGBase {
    public Action<T> action;
    public KGEvent(Events eventName, Action<T> action) : base(eventName) {
        this.action = action;
    }
}
