using UnityEngine;
/// <summary>
/// A mission of a town: the road section that holds it, where it is placed, its reward and text.
/// </summary>
[System.Serializable]
public class Mission {
    public GameObject prefab;
    public int placeIndex;
    public int reward;
    public string Disc;
}
