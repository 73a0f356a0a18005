/// <summary>
/// A reward is either a car or an amount of money.
/// </summary>
public enum RewardEnum {
    Car,
    MoneyReward
}
