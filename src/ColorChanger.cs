/*
 * Gives the shared material a random fully saturated colour, brightness 0.5 to 1, changing every
 * renderer that uses it.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour {

	void Start () {
        GetComponent<MeshRenderer>().sharedMaterial.color = Random.ColorHSV(0, 1, 1, 1, 0.5f, 1);
	}
}
