/// <summary>
/// Traffic car types, named after their prefabs under Prefabs/Car/ and numbered from 1 without
/// gaps: GameManager keys one pool per member as (CarType)(i + 1).
/// </summary>
public enum CarType
{
    Car_Police = 1,
    Car_Ambu,
    Car_Fire,
}
