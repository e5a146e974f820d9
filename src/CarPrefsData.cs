/*
 * Tracks which player cars are unlocked. A dictionary maps each index to 0 (locked) or 1
 * (unlocked), and matching lock and unlock lists are kept alongside it. The state is saved in
 * PlayerPrefs under "PlayerCar_" + index, and the selected car under "CurPlayerCar". InitData must
 * run exactly once before the other methods, because Dictionary.Add throws on a repeated index.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarPrefsData : Singleton<CarPrefsData>
{
    private Dictionary<int, int> carDic = new Dictionary<int, int>();
    public Dictionary<int, int> CarDic { get { return carDic; } }

    private int curCarIdx;
    public int CurCarIdx
    {
        get
        {
            return curCarIdx;
        }
        set
        {
            curCarIdx = value;
            // Setting the property saves the new index right away; InitData loads it through the
            // field without saving.
            PlayerPrefs.SetInt("CurPlayerCar", curCarIdx);
        }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void InitData()
    {
        // Car 0 is written as unlocked before the read loop, so it always ends up in unlockList.
        PlayerPrefs.SetInt("PlayerCar_" + 0, 1);
        int state = 0;
        for (int i = 0; i < GameDefine.MaxPlayerCar; i++)
        {
            state = PlayerPrefs.GetInt("PlayerCar_" + i, 0);
            carDic.Add(i, state);
            if(state == 1)
            {
                unlockList.Add(i);
            }
            else
            {
                lockList.Add(i);
            }
        }
        carDic[0] = 1;
        curCarIdx = PlayerPrefs.GetInt("CurPlayerCar", 0);

        Debug.Log("lock:" + lockList.Count);
    }

    List<int> unlockList = new List<int>();
    List<int> lockList = new List<int>();

    /// <summary>
    /// 随机解锁可解锁车辆
    /// </summary>
    /// <returns>返回车辆idx</returns>
    public int RandomUnlockCar()
    {
        if (lockList.Count > 0)
        {
            // A random locked car is unlocked, and its index is returned; -1 means nothing was
            // unlocked.
            int ram = Random.Range(0, lockList.Count);
            int idx = lockList[ram];
            if(UnlockCar(idx))
            {
                return idx;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            Debug.Log("no lock car: "+ lockList.Count);
            return -1;
        }
    }
    /// <summary>
    /// 解锁车辆
    /// </summary>
    /// <param name="idx">车辆idx</param>
    public bool UnlockCar(int idx)
    {
        int state = -1;
        // The dictionary, the two lists and PlayerPrefs are updated together so they agree. An
        // index that is unknown or already unlocked returns false and logs an error.
        if (carDic.TryGetValue(idx, out state))
        {
            if (state == 0)
            {
                lockList.Remove(idx);
                unlockList.Add(idx);
                carDic[idx] = 1;
                PlayerPrefs.SetInt("PlayerCar_" + idx, 1);
                return true;
            }
            else
            {
                Debug.LogError("Unlock fail! idx: " + idx);
                return false;
            }
        }
        else
        {
            Debug.LogError("Unlock fail! idx: " + idx);
            return false;
        }
    }

    public bool TryCheckUnlock(int idx)
    {
        int state = -1;
        if (!carDic.TryGetValue(idx, out state))
        {
            Debug.LogError("Not Car Idx:" + idx);
        }

        // For an unknown index, TryGetValue leaves state at 0, so the method returns false after
        // logging.
        return state == 1;
    }

    public int GetUnlockNum()
    {
        return unlockList.Count;
    }

    /// <summary>
    /// Picks a random locked index without unlocking it, or returns -1 when every car is unlocked.
    /// </summary>
    public int RandomGetLockCar()
    {
        if(lockList.Count > 0)
        {
            return lockList[Random.Range(0, lockList.Count)];
        }
        return -1;
    }
}
