using System;
/// <summary>
/// A handler of an event that carries no value.
/// </summary>
public class KGEvent : KGBase {
    public Action action;
    public KGEvent(Events eventName, Action action) : base(eventName) {
        this.action = action;
    }
}
