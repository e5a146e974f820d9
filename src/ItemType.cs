/// <summary>
/// What a board cell holds.
/// </summary>
public enum ItemType
{
    Empty,
    Item,
    Gift,
    Money,
}
