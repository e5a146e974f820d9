/// <summary>
/// Names of sound clips and effect assets, passed by name to calls such as SoundManager.PlaySound.
/// Sound_CarCash ends in an underscore, so it serves as a prefix that takes a suffix. Renaming an
/// asset means changing its constant here too.
/// </summary>
public class ResDefine {
    public const string Sound_BtnClick = "BtnClick";
    public const string Sound_TgClick = "TgClick";
    public const string Sound_CarBoom = "CarBoom";
    public const string Sound_CarCash = "CarCash_";
    public const string Sound_CarDrop = "CarDrop";
    public const string Sound_Coin = "Coin";
    public const string Sound_GetCoin = "GetCoin";
    public const string Sound_LvUp = "LvUp";
    public const string Sound_Upgrade = "Upgrade2";
    public const string Sound_Bonus = "Bonus";
    public const string Sound_GetCar = "GetCar";
    public const string Sound_GetProp = "GetProp";
    public const string Sound_Spin = "Spin";

    public const string Effect_CarBoom = "Effect_Boom";
    public const string Effect_Explosion = "Explosion_Bomb";
    public const string Effect_Fire_Smoke = "Fire_Smoke";
    public const string Effect_Coll = "Effect_Coll";

}
