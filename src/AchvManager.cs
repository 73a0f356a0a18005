/*
 * Keeps a running count per achievement type in PlayerPrefs, keyed "achv" plus the type's name,
 * starting from 0.
 */
using UnityEngine;
/// <summary>
/// Achievement counts, kept in PlayerPrefs.
/// </summary>
public class AchvManager {
    public static AchvManager Instance = new AchvManager();
    public int GetCount(AchvType type) {
        return PlayerPrefs.GetInt("achv" + type, 0);
    }
    public void IncAchv(AchvType type, int n) {
        PlayerPrefs.SetInt("achv" + type, GetCount(type) + n);
    }
}
