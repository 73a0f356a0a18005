using UnityEngine;

/// <summary>
/// One car of the garage, as the CarArray resource holds it.
/// </summary>
[System.Serializable]
public class CarInfo {
    public GameObject displayModel;
    public bool isNoAds;
    public bool isDoubleCoin;
    public string Discr;
    public Currency currency;
    // Coins cars: the coin price; Money cars: the market price in cents; Medals cars: the medals
    // needed.
    public int cost;
    public string storeId;
    public int breaksStats;
    public int accelerationStats;
    public int speedStats;
    public CarNames Name;
}
