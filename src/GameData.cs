/*
 * Holds the player's money, diamonds, crash level and experience; InitData loads them from
 * PlayerPrefs and each change writes them back. Car stats such as explosion force, radius, crush
 * impact and base crash money are linear formulas of the PlayerData car level. UpdateCarProperty
 * caches them, and the percent methods compare the current level against GameDefine.MaxPlayerCar.
 * InitData must run before the getters return saved values.
 */
using UnityEngine;

public class GameData : Singleton<GameData>
{
    private int crashLevel = 1;//当前等级

    private double money;

    private int diamond;

    private int crashExp;

    private float boomRadius = 20;//爆炸范围

    private float boomForce = 200;//爆炸力

    private float carImpact = 2;//碾压力

    private double crashMoneyBase = 1;//当前车辆碾压基础金币

    /// <summary>
    /// Static, so it is shared by all code and changes only by assignment.
    /// </summary>
    public static bool firstGame = false;//第一次游戏

    private int ShakePrefs;

    public double Money
    {
        get { return money; }
    }

    public float BoomRadius
    {
        get { return boomRadius; }
    }

    public float BoomForce
    {
        get { return boomForce; }
    }

    public float CarImpact
    {
        get { return carImpact; }
    }

    public int CrashExp
    {
        get { return crashExp; }
    }

    public int Diamond
    {
        get { return diamond; }
    }

    public double CarshMoneyBase
    {
        get { return crashMoneyBase; }
    }

    public int CrashLevel
    {
        get { return crashLevel; }
    }

    public void InitData()
    {
        // Money is saved as a string because PlayerPrefs has no double type; a new player starts
        // with 2000.
        money = double.Parse(PlayerPrefs.GetString("Money", "2000"));
        diamond = PlayerPrefs.GetInt("Diamond", 0);
        crashLevel = PlayerPrefs.GetInt("CrashLevel", 0);
        crashExp = PlayerPrefs.GetInt("CrashExp", 0);
        ShakePrefs = PlayerPrefs.GetInt("ShakePrefs", 1);
        // Vibration stays on unless the saved flag is 0.
        Singleton<PhonePluginHelper>.instance.isVibrate = (ShakePrefs == 1);
        UpdateCarProperty();
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetString("Money", money.ToString());
        PlayerPrefs.SetInt("Diamond", diamond);
        PlayerPrefs.SetInt("CrashLevel", crashLevel);
        PlayerPrefs.SetInt("CrashExp", crashExp);
    }

    /// <summary>
    /// 改变金币
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public bool ChangeMoney(double s)
    {
        // The balance must stay strictly above zero, so a change leaving 0 or less is refused with
        // nothing changed, e.g. 100 with -100 fails and with -99 succeeds.
        if (money + s > 0)
        {
            money += s;
            SaveData();
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 改变钻石
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool ChangeDiamond(int value)
    {
        // Same rule as money: the result must stay above zero or the call returns false.
        if (diamond + value > 0)
        {
            diamond += value;
            SaveData();
            return true;
        }
        else
        {
            return false;
        }
    }

    public void AddCrashExp(int e)
    {
        if (e > 0)
        {
            crashExp += e;
            float eq = GetUpgradeCrashExp();
            // At most one level is gained per call, e.g. a 660 threshold and 1400 exp leaves 740,
            // still past the next threshold until another call.
            if (crashExp >= eq)
            {
                crashExp -= (int)eq;
                crashLevel += 1;
                MonoSingleton<LevelSystem>.instance.LevelUp();
            } else
            {
                MonoSingleton<LevelSystem>.instance.AddExp();
            }
        }
        // Saves even when e is zero or negative and nothing changed.
        SaveData();
    }

    public float GetUpgradeCrashExp()
    {
        // The threshold grows by 12 per car level, so car level 5 needs 660.
        return 600 + Singleton<PlayerData>.instance.CarLevel * 12;
    }

    public void UpdateCarProperty()
    {
        boomForce = CalculateBoomForce();
        boomRadius = CalculateBoomRadius();
        crashMoneyBase = CalculateCrashMoney();
        carImpact = CalculateCarImpact();
    }

    public float GetBoomForcePercent()
    {
        // E.g. car level 5 gives 850 over 500 + 70 × MaxPlayerCar.
        return CalculateBoomForce() / CalculateBoomForce(GameDefine.MaxPlayerCar);
    }

    public float GetBoomRadiusPercent()
    {
        return CalculateBoomRadius() /  CalculateBoomRadius(GameDefine.MaxPlayerCar);
    }

    private float CalculateBoomForce(int lv = 0)
    {
        // An lv of 0 means the current car level, so level 0 can't be asked for explicitly; a
        // current car level of 0 still gives the base 500.
        lv = lv == 0 ? Singleton<PlayerData>.instance.CarLevel : lv;
        return 500 + 70 * lv;
    }

    private float CalculateBoomRadius(int lv = 0)
    {
        lv = lv == 0 ? Singleton<PlayerData>.instance.CarLevel : lv;
        return 10 + lv * 0.3f;
    }

    public double CalculateCrashMoney(int lv = 0)
    {
        lv = lv == 0 ? Singleton<PlayerData>.instance.CarLevel : lv;
        // The price is looked up three levels down, floored at index 0. E.g. level 10 uses index 7
        // with a factor of 1.5 − 0.371 = 1.129, then × 0.00019.
        var index = lv - 3;
        index = Mathf.Max(0, index);
        return Singleton<PlayerData>.instance.GetCarCoinPrice(index) * (1.5 - 0.0371 * lv) * 0.00019;
    }

    private float CalculateCarImpact(int lv = 0)
    {
        lv = lv == 0 ? Singleton<PlayerData>.instance.CarLevel : lv;
        return 2 + 0.1f * lv;
    }

    public void SetShake(bool isShake)
    {
        Singleton<PhonePluginHelper>.instance.isVibrate = isShake;
        ShakePrefs = isShake ? 1 : 0;
        // Only this setting is saved here; SaveData doesn't write it.
        PlayerPrefs.SetInt("ShakePrefs", ShakePrefs);
    }

    public void ClearData()
    {
        // Removes every PlayerPrefs key, the wheel's spin data included, but leaves the values
        // held in memory.
        PlayerPrefs.DeleteAll();
    }
}
