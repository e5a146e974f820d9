/// <summary>
/// GameManager's round state: Null on the merge board, Ready while a round loads, Playing while
/// driving and End once the results show.
/// </summary>
public enum GameState
{
    Null,
    Ready,
    Playing,
    End,
}
