using UnityEngine;
/// <summary>
/// Drives a car along its own x axis once the game starts; a backward car, turned round, drives
/// towards the player.
/// </summary>
public class CarStateMachine : MonoBehaviour {
    public static float playerCarSize;
    public float speed;
    bool isDriving;
    public void OnGameStart() {
        isDriving = true;
    }
    void Update() {
        if (isDriving) {
            transform.Translate(speed * Time.deltaTime, 0, 0);
        }
    }
}
