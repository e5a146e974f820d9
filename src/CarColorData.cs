/*
 * Stores paint colours per car in PlayerPrefs. Each car/colour pair has an unlock flag that is set
 * to 1, and each car index has its chosen colour under "CurCarColor_" plus that index. The cached
 * current colour belongs to whichever car CarPrefsData reported when Init ran, so Init has to run
 * again after the current car changes.
 */
using UnityEngine;

public class CarColorData : Singleton<CarColorData>
{
    private const string ColorPref = "_Color_";

    private int curCarColorIdx;
    /// <summary>
    /// 当前赛车颜色
    /// </summary>
    public int CurCarColorIdx
    {
        get
        {
            return curCarColorIdx;

        }
        set
        {
            curCarColorIdx = value;
            // Saves under the key of the car that is current when the setter runs.
            PlayerPrefs.SetInt("CurCarColor_" + CarPrefsData.instance.CurCarIdx, value);
        }
    }

    public void Init()
    {
        
        curCarColorIdx = PlayerPrefs.GetInt("CurCarColor_" + CarPrefsData.instance.CurCarIdx, 0);
    }
    public bool UnlockCarColor(int carId, int colorId)
    {
        string key = CarColorKey(carId, colorId);
        // If the flag is already 1, this returns false and changes nothing.
        if (PlayerPrefs.GetInt(key, 0) == 1)
        {
            Debug.LogError("该皮肤已解锁");
            return false;
        }
        Debug.Log("解锁颜色：key:" + key);
        PlayerPrefs.SetInt(key, 1);
        return true;
    }
    public bool CheckColorUnlock(int carIdx, int colorId)
    {
        int defaultValue = 0;
        // Colour 0 counts as unlocked even when no key is stored. Other colours are unlocked only
        // once UnlockCarColor has stored 1.
        if (colorId == 0)//第一个颜色为默认解锁
            defaultValue = 1;
        return PlayerPrefs.GetInt(CarColorKey(carIdx, colorId), defaultValue) == 1;
    }

    public int GetDefaultColor(int carIdx)
    {
        return PlayerPrefs.GetInt("CurCarColor_" + carIdx, 0);
    }
    private string CarColorKey(int car, int color)
    {
        return string.Format("PlayerCar_{0}_Color_{1}", car, color);

    }

}
