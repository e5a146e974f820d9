/// <summary>
/// Key strings for saved settings and car data. Keys that end in an underscore are prefixes that
/// take a suffix. CarColorFormat has two placeholders, so string.Format(CarColorFormat, 3, 1) gives
/// "PlayerCar_3_Color_1".
/// </summary>
public class PrefsDefine {
    /// <summary>
    /// 音效设置
    /// </summary>
    public const string SETTING_SOUND = "SET_SOUND";
    /// <summary>
    /// Bgm设置
    /// </summary>
    public const string SETTING_BGM = "SET_BGM";
    /// <summary>
    /// 小车存储
    /// </summary>
    public const string PlayerCar = "PlayerCar_";
    /// <summary>
    /// 当前使用的小车
    /// </summary>
    public const string CurPlayerCar = "CurPlayerCar";
    /// <summary>
    /// 小车颜色
    /// </summary>
    public const string CarColorFormat = "PlayerCar_{0}_Color_{1}";
    /// <summary>
    /// 使用的小车颜色
    /// </summary>
    public const string CurCarColor = "CurCarColor_";

}
