using UnityEngine;

public class Token : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Reports this marker's world position once at start; TokenManager keeps it as a possible
		// police car spawn point.
		EventManager.TriggerEvent<Vector3>(Events.RegisterToken, transform.position);
	}
}
