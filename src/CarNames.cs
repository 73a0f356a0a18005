/// <summary>
/// The cars of the CarArray resource, in its order; a car's store item carries it as its Name.
/// </summary>
public enum CarNames {
    Sedan,
    Taxi,
    SportsCar,
    Van,
    Jeep,
    Pickup,
    Bus,
    Truck,
    PizzaTaxi,
    Ambulance,
    SecretCar,
    Hover,
    PoliceCar,
    PrisonBus,
    MonsterTruck,
    LumberTruck,
    NewsVan
}
