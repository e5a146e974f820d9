/// <summary>
/// Integer event ids passed to EventSystem.Broadcast, with gameplay events in the 100s and UI and
/// progression events in the 200s. An id is the only thing that tells two events apart, so each
/// value must stay distinct. PlayerCar broadcasts GAME_ENTER_ROAD with a null payload.
/// </summary>
public class EventDefine {

    /// <summary>
    /// 玩家小车移动
    /// </summary>
    public const int GAME_PLAYER_MOVE = 100;

    /// <summary>
    /// 进入马路
    /// </summary>
    public const int GAME_ENTER_ROAD = 101;

    /// <summary>
    /// 车碰撞
    /// </summary>
    public const int GAME_CAR_CASH = 102;

    /// <summary>
    /// 添加分数
    /// </summary>
    public const int GAME_ADD_SCORE = 105;

    public const int GAME_LEVEL_UP = 106;
    

    /// <summary>
    /// 金币改变
    /// </summary>
    public const int UI_MONEY = 200;

    /// <summary>
    /// 更新爆炸经验值
    /// </summary>
    public const int UI_ADD_CRASH_EXP = 201;

    /// <summary>
    /// 爆炸等级提升
    /// </summary>
    public const int CRASH_LEVEL_UP = 202;

    /// <summary>
    /// 转移至新的地图
    /// </summary>
    public const int UI_TO_NEXT_MAP = 203;

    /// <summary>
    /// 主界面购买按钮状态
    /// </summary>
    public const int UI_MAIN_BUY = 204;

    /// <summary>
    /// 增加地图数量
    /// </summary>
    public const int ADD_MAP_COUNT = 205;

}
