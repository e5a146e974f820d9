/*
 * Holds game-wide tuning values: map limits, the gravity vector, the explosion reward multiplier
 * and cooldown, and the car cap. These statics are neither const nor readonly, so other code can
 * change them at runtime.
 */
using UnityEngine;

public class GameDefine {
    /// <summary>
    /// 离线时间最大减少时间（小时）
    /// </summary>
    public const int MAX_OFFLINE_TIME = 3600;

    public GameDefine() {
    }

    /// <summary>
    /// 最大地图
    /// </summary>
    public static int MaxMap = 8;

    public static int ChangeMap = 3;

    /// <summary>
    /// 重力下的速度
    /// </summary>
    public static Vector3 Gravity = new Vector3(0, -2, 0);
    /// <summary>
    /// 爆炸收益增益
    /// </summary>
    public static float BoomReward = 2;
    /// <summary>
    /// 爆炸经验Cd
    /// </summary>
    public static float BoomCd = 4;

    /// <summary>
    /// 拥有最大小车数量
    /// </summary>
    public static int MaxPlayerCar = 35;

}
