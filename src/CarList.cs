/*
 * A ScriptableObject asset holding the game's list of CarInfo entries.
 */
using UnityEngine;

public class CarList : ScriptableObject {
    public CarInfo[] carArray;
}
