/*
 * Destroys any object tagged Car that enters this trigger collider.
 */
using UnityEngine;
public class CarRemover : MonoBehaviour {
	public void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Car")) {
            Destroy(other.gameObject);
        }
    }
}
