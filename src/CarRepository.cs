/*
 * Spawns random traffic prefabs, choosing each by inspector percentages. Awake copies the
 * inspector arrays into static fields and builds a 100-slot lookup table, so the static CreateCar
 * and CreateBackwardCar work only after this component has awoken. Both draw a slot from 0 to 99
 * and spawn the prefab of that slot's type. Forward cars spawn off-screen with no rotation or
 * parent; backward cars use the same table but spawn at a given position, turned 180 degrees about
 * y, under a given parent.
 */
using UnityEngine;
public class CarRepository : MonoBehaviour {
    public GameObject[] carTypes;
    public int[] carProbabilities;
    public GameObject[] backwardCarTypes;
    static int[] carProbIndex;
    static GameObject[] carTypesStatic;
    static GameObject[] backwardCarTypesStatic;
    static Quaternion backwardRotation = Quaternion.Euler(0,180,0);
	void Awake () {
        carProbIndex = new int[100];
        carTypesStatic = carTypes;
        backwardCarTypesStatic = backwardCarTypes;
        CheckPvalues();
        InitProbabilityIndex();
    }
    /// <summary>
    /// Only logs errors; Awake goes on to build the table either way.
    /// </summary>
    void CheckPvalues() { //check for errors
        int sum = 0;
        if (carProbabilities.Length != carTypes.Length) {
            Debug.LogError("carProbabilities.Length != carType.Length" );
        }
        for (int i = 0; i < carProbabilities.Length; i++) {
            sum += carProbabilities[i];
        }
        if (sum != 100) {
            Debug.LogError("Sum of probabilities not equal 100. now:" + sum);
        }
    }
    /// <summary>
    /// Fills 100 slots, giving each car type as many slots as its percentage; a type of 0 gets
    /// none. For example, probabilities {50,50} give slots 0..49 to type 0 and 50..99 to type 1.
    /// </summary>
    void InitProbabilityIndex() {
        int tIndex = 0;
        int offset = 0;
        for (int i = 0; i < carProbIndex.Length; i++) {
            // The tIndex guard gives any leftover slots to the last type: with {30,30}, slots
            // 0..29 get type 0 and slots 30..99 get type 1.
            while (tIndex < carProbabilities.Length - 1 && i >= offset + carProbabilities[tIndex]) {
                offset += carProbabilities[tIndex];
                tIndex++;
            }
            carProbIndex[i] = tIndex;
        }
    }
    public static GameObject CreateCar() {
        return Instantiate(carTypesStatic[GetRandomCarIndex()],
            new Vector3(-100, -100, -100),Quaternion.identity);
    }
    public static GameObject CreateBackwardCar(Vector3 position, Transform parent) {
        return Instantiate(backwardCarTypesStatic[GetRandomCarIndex()],
            position, backwardRotation, parent);
    }
    static int GetRandomCarIndex() {
        // Integer Random.Range excludes 100, so the draw always lands inside the table.
        int randomIndex = Random.Range(0, 100);
        return carProbIndex[randomIndex];
    }
}
