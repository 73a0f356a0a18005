using UnityEngine;
/// <summary>
/// Where the player's car was created.
/// </summary>
public struct RebornStruct {
    public Vector3 position;
}
