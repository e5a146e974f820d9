/// <summary>
/// Reward kinds of the daily sign-in and the prize wheel.
/// </summary>
public enum RewardType
{
    Money,
    Car,
    Diamond,
}
