/*
 * Spawns pooled traffic cars at a fixed start pose and returns each one to its type's pool when
 * the car calls back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarManager
{

    private Vector3 startPos;// 起点位置
    private Quaternion rotate;//车辆普通姿态
    private Dictionary<CarType, ObjectPool> poolDic;

    public CarManager(Vector3 startPos, Quaternion rotate, Dictionary<CarType, ObjectPool> poolDic)
    {
        this.startPos = startPos;
        this.rotate = rotate;
        this.poolDic = poolDic;
    }

    public void CreateCar()
    {
        // A float in 1–10 at or above 2.5 spawns, so about 83% of calls spawn.
        if (UnityEngine.Random.Range(1f, 10f) >= 2.5f)
        {
            // The integer overload excludes the max, so types run 1..Count; the pool keys must be
            // exactly those enum values or the lookup throws.
            var type = (CarType)UnityEngine.Random.Range(1, poolDic.Count + 1);
            var car = poolDic[type].Get() as AutoCar;
            car.Tran.position = startPos;
            car.Tran.rotation = rotate;
            // RemoveCar is handed to the car as its done callback.
            car.InitCar(type, startPos, rotate, RemoveCar);
        }
    }

    private void RemoveCar(AutoCar car)
    {
        ObjectPool pool = null;
        // A car whose type has no pool is ignored.
        if (poolDic.ContainsKey(car.Type))
        {
            if(poolDic.TryGetValue(car.Type,out pool) == true)
            {
                pool.Remove(car);
            }
        }
    }
}
