/// <summary>
/// Removes the object it is added to when the run restarts.
/// </summary>
public class WreckRemover : MonoBehaviourEvent {
    void Awake() {
        RegisterEvents(new KGEvent(Events.SoftRestart, OnRestart));
    }
    void OnRestart() {
        Destroy(gameObject);
    }
}
