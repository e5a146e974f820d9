/// <summary>
/// A gift waiting in RewardSystem's queue for a free board cell.
/// </summary>
public struct GiftMsg
{
    public int carIdx;
    public int giftIdx;
}
