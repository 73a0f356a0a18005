/// <summary>
/// What the achievement counts of AchvManager count.
/// </summary>
public enum AchvType {
    BuyCar,
    DistanceSumReward,
    MedalsCount,
    Missions,
}
