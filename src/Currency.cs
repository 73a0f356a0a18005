/// <summary>
/// How a car is acquired; CarSelector shows the matching buttons or hint for each.
/// </summary>
public enum Currency {
    Coins,
    Money,
    Ads,
    Daily,
    DistanceSum,
    Distance,
    ChangeLane,
    Secret,
    InstallBrake,
    DoubleSecret,
    HolidaySecret,
    Medals
}
