using UnityEngine;
/// <summary>
/// Picks a lane pattern 1..6 (one or two lanes, never all three).
/// </summary>
public class RandomPattern {
    public int GenerateRandom() {
        return Random.Range(1, 7);
    }
}
