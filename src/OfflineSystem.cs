/*
 * Stores the last exit timestamp and the per-tick income in PlayerPrefs, then turns them into an
 * offline reward passed to UIManager.ShowOffLine when the game returns.
 */
using UnityEngine;

public class OfflineSystem : Singleton<OfflineSystem>
{
    public void CheckOffline()
    {
        var lastTime = PlayerPrefs.GetInt("OfflineTime", 0);
        var income = double.Parse(PlayerPrefs.GetString("OfflineIncome", "0"));

        if (lastTime > 0)
        {
            var time = TimeUtils.GetCurrTimestampS() - lastTime;
            time = time > GameDefine.MAX_OFFLINE_TIME ? GameDefine.MAX_OFFLINE_TIME : time;
            // The elapsed time is capped, then paid at a quarter rate; for example, an income of
            // 40 over 1000 seconds gives 10000.
            var num = income * time * 0.25d;
            MonoSingleton<UIManager>.instance.ShowOffLine(num, time);
        }
        else
        {
            // If no timestamp was ever saved, the popup still opens with zero values.
            MonoSingleton<UIManager>.instance.ShowOffLine(0, 0);
        }
    }

    public void SaveOfflineTime()
    {
        PlayerPrefs.SetInt("OfflineTime", TimeUtils.GetCurrTimestampS());
    }

    public void SaveOfflineIncome(double value)
    {
        // The income is stored as a string because PlayerPrefs has no double type; CheckOffline
        // parses it back.
        PlayerPrefs.SetString("OfflineIncome", value.ToString());
    }
}
