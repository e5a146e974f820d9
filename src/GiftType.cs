/// <summary>
/// Kinds of falling gift; ALL stands for every kind at once.
/// </summary>
public enum GiftType
{
    Car,
    Diamond,
    Money,
    ALL,
}
