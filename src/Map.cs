using UnityEngine;

/// <summary>
/// The loaded map and the player's start point on it.
/// </summary>
public struct Map
{
    public Transform tran;
    public Vector3 PlayerPos;
}
