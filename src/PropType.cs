/// <summary>
/// Map pickups: Money raises the round's multiplier, Diamond adds a diamond, Speed does nothing.
/// </summary>
public enum PropType
{
    Speed,
    Money,
    Diamond,
}
