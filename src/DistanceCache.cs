using UnityEngine;
/// <summary>
/// Half a car's length, set on the car prefab.
/// </summary>
public class DistanceCache : MonoBehaviour {
    public float halfSize;
}
