/*
 * Runs one round of the game and owns its shared state: the loaded map, one pool of traffic cars
 * per type, the spawner list, the player car and the round's score, hit, diamond and multiplier
 * counts. Init builds the pools once. GameReady loads the map and player, starts spawning every
 * 0.4 s and switches to Playing one second later. A crash calls OnCarCash, which slows time and
 * later stops spawning and traffic; OnPlayerCarBoom then flings nearby pooled cars and opens the
 * results screen after a delay. ClearGame, ResetGame and UpgradeMap tear down or rebuild the
 * round, and game data is saved when the object is destroyed or the app quits or pauses.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoSingleton<GameManager>
{
    //当前游戏地图
    private Map map;

    //车对象池
    private Dictionary<CarType, ObjectPool> carPoolDic;

    //CarManager托管器
    private List<CarManager> carManagers = new List<CarManager>();

    //相机管理
    private CameraManager cameraMgr;

    private RippleEffect rippleEffect;

    //玩家
    private PlayerCar player;
    public PlayerCar Player
    {
        get { return player; }
    }

    //游戏数据
    private double score;
    private int diamond;
    private int hitCount;
    private int muti;
    public double Score
    {
        get { return score; }
    }
    public int HitCount
    {
        get { return hitCount; }
    }

    public int Diamond
    {
        get { return diamond; }
    }

    public int Muti
    {
        get { return muti; }
    }


    //游戏状态
    private GameState state;

    public GameState State
    {
        get { return state; }
    }

    //震动锁
    private float shakeTime;


    #region 初始化

    //加载数据及配置信息
    public void Init()
    {
        //初始化波纹特效
        rippleEffect = Camera.main.GetComponent<RippleEffect>();
        //初始化相机管理
        cameraMgr = Camera.main.GetComponent<CameraManager>();
        cameraMgr.Init();
        //初始化小车对象池
        carPoolDic = new Dictionary<CarType, ObjectPool>();
        // Counts the CarType members. Pools are keyed (CarType)(i + 1), so the code relies on
        // members numbered 1 through len; for example, three members give keys 1, 2 and 3.
        int len = System.Enum.GetValues(typeof(CarType)).GetLength(0);
        for (int i = 0; i < len; i++)
        {
            // type is declared inside the loop, so each constructor lambda captures its own copy.
            // A variable shared across iterations would make every pool build the same type.
            CarType type = (CarType)(i + 1);
            carPoolDic[type] = new ObjectPool(() => { return OnContructAutoCar(type); }, OnAutoCarDestroy, OnAutoCarEnabled, OnAutoCarDisabled);
        }

        //首次游戏
        if (PlayerPrefs.GetInt("FirstGame", 1) == 1)
        {
            PlayerPrefs.SetInt("FirstGame", 0);
            GameData.firstGame = true;
            Singleton<PhonePluginHelper>.instance.MissionBegin("合成等级：" + Singleton<ComposeLevelManager>.instance.atLevel);
            Singleton<PhonePluginHelper>.instance.MissionBegin("解锁车：" + Singleton<PlayerData>.instance.CarLevel);
        }
        else
            GameData.firstGame = false;
    }

    /// <summary>
    /// 加载游戏
    /// </summary>
    public void LoadGame()
    {
        if (GameData.firstGame)
            MonoSingleton<LeadSystem>.instance.Init();
        else
        {
            Singleton<OfflineSystem>.instance.CheckOffline();
            Singleton<ADSManager>.instance.OnShowInterstitialAd("启动");
        }

        // Passing true keeps the launch visit to the main menu from counting toward the
        // interstitial counter in UIManager.
        MonoSingleton<UIManager>.instance.ToMainUI(true);
    }

    #endregion

    #region 游戏

    //加载地图
    private void LoadMap()
    {
        // DestroyImmediate removes the old map in this frame, not at the end of it, so the old map
        // never exists alongside the new one.
        if (map.tran != null)
            DestroyImmediate(map.tran.gameObject);
        int idx = LevelSystem.mapLevel;
        // Levels beyond the map count wrap around: if MaxMap were 5, level 7 would load Map2,
        // while level 3 loads Map3.
        idx = idx >= GameDefine.MaxMap ? idx % GameDefine.MaxMap : idx;
        GameObject item = Resources.Load<GameObject>("Prefabs/Map/Map" + idx);
        map.tran = Instantiate(item, Vector3.zero, Quaternion.identity).transform;
        map.PlayerPos = map.tran.Find("PlayerPos").position;

        carManagers.Clear();

        Transform[] lPos = map.tran.Find("LeftPos").GetComponentsInChildren<Transform>();
        // Starts at 1 because GetComponentsInChildren also returns the LeftPos transform itself
        // first; only its children are spawn points.
        for (int i = 1; i < lPos.Length; i++)
        {
            var manager = new CarManager(lPos[i].position, lPos[i].rotation, carPoolDic);
            carManagers.Add(manager);
        }
        Transform[] rPos = map.tran.Find("RightPos").GetComponentsInChildren<Transform>();
        for (int i = 1; i < rPos.Length; i++)
        {
            var manager = new CarManager(rPos[i].position, rPos[i].rotation, carPoolDic);
            carManagers.Add(manager);
        }
    }

    /* 准备开始游戏 */
    public void GameReady()
    {
        //加载地图
        LoadMap();
        //加载玩家
        LoadPlayerCar(Singleton<PlayerData>.instance.CarLevel);
        //相机控制
        cameraMgr.Reset(player.Tran);
        //停止刷车
        StopCreateCar();
        //加载频率控制
        InvokeRepeating("CreateCar", 0.1f, 0.4f);
        //数据
        score = 0;
        hitCount = 0;
        diamond = 0;
        muti = 0;
        //刷新UI
        MonoSingleton<UIManager>.instance.ToGame();
        //修改游戏状态
        state = GameState.Ready;
        //开始游戏
        Invoke("GameStart", 1f);
    }

    //加载小车
    private void CreateCar()
    {
        // Runs on the 0.4 s timer; every spawner gets one CreateCar call per tick.
        foreach (var manager in carManagers)
        {
            manager.CreateCar();
        }
    }

    //开始游戏
    private void GameStart()
    {
        state = GameState.Playing;
        // PlayerMove is handed to the camera as a callback, not called here, so the player starts
        // driving only when CameraManager invokes it.
        cameraMgr.FollowTarget(PlayerMove);
    }

    /// <summary>
    /// Starts the player driving and unfreezes rotation on every pooled traffic car, so physics may
    /// rotate them in collisions from then on.
    /// </summary>
    private void PlayerMove()
    {
        player.IsAuto = true;
        foreach (var item in carPoolDic)
        {
            var pool = item.Value;
            var objs = pool.GetAll();
            foreach (var obj in objs)
            {
                var car = obj as AutoCar;
                car.Rigid.freezeRotation = false;
            }
        }
    }

    #endregion

    #region 玩家爆炸

    /// <summary>
    /// 玩家撞击开始，相机上升
    /// </summary>
    /// <param name="obj"></param>
    public void OnCarCash(bool obj)
    {
        cameraMgr.CameraRise();
        // Slow motion starts at 0.1x. SetUpdate(true) runs the tween on unscaled time; otherwise
        // the tween itself would run ten times slower. InExpo holds the scale near 0.1 for most of
        // the 2 s before it jumps back to 1, and then the boom countdown is shown.
        Time.timeScale = 0.1f;
        DOTween.To(() => { return Time.timeScale; }, x => Time.timeScale = x, 1f, 2).SetEase(Ease.InExpo).SetUpdate(true).OnComplete(() =>
        {
            //爆炸倒计时显示
            MonoSingleton<UIManager>.instance.ShowBoom();
        });
        // Invoke delays count scaled time, so the slow motion above stretches them in real
        // seconds. Spawning stops first, and traffic halts half a second later.
        Invoke("StopCreateCar", 2.5f);
        Invoke("StopCar", 3f);
    }

    private void StopCreateCar()
    {
        CancelInvoke("CreateCar");
    }

    private void StopCar()
    {
        foreach (var item in carPoolDic)
        {
            var pool = item.Value;
            var objs = pool.GetAll();
            foreach (var obj in objs)
            {
                var car = obj as AutoCar;
                car.IsAuto = false;
            }
        }
    }

    public void OnPlayerCarBoom()
    {
        //开始震动
        Singleton<PhonePluginHelper>.instance.OnVibrate(500, -1, 0);
        //波纹特效
        rippleEffect.PlayEffect(Camera.main.WorldToViewportPoint(player.Tran.position));
        //玩家以外的车炸飞
        float force = Singleton<GameData>.instance.BoomForce;
        float radius = Singleton<GameData>.instance.BoomRadius;
        Vector3 pos = player.Tran.position;
        //播放粒子特效
        MonoSingleton<EffectSystem>.instance.Play("Explosion_Bomb", player.Tran.position);
        //播放爆炸声
        Singleton<SoundManager>.instance.PlaySound("CarBoom");
        //玩家车顶起
        player.Explosion();
        
        // Only pooled cars within BoomRadius of pos are flung. Each loses auto drive and its
        // rotation lock before BoomCashed applies the force from pos.
        foreach (var item in carPoolDic)
        {
            var pool = item.Value;
            var objs = pool.GetAll();
            foreach (var obj in objs)
            {
                var car = obj as AutoCar;
                if (Vector3.Distance(pos, car.Tran.position) <= radius)
                {
                    car.IsAuto = false;
                    car.Rigid.freezeRotation = false;
                    car.BoomCashed(force, pos, radius);
                }
            }
        }


        //慢动作
        //延迟 0.15秒
        //缓动曲线 先慢后快
        //相机后退
        DOTween.To(() => { var timeScale = 0.05f;Time.timeScale = timeScale; return timeScale; }, x => Time.timeScale = x, 1f, 3f).SetDelay(0.15f).SetEase(Ease.InExpo).SetUpdate(true).OnPlay(cameraMgr.CameraDown);
        //切换窗口
        Invoke("ToGameRes", 3f + Singleton<PlayerData>.instance.CarLevel * 0.12f);
    }

    #endregion

    #region 投币(get Money)

    /// <summary>
    /// Every call counts as one hit whatever the amount, so hitCount is the number of calls, not a
    /// sum.
    /// </summary>
    public void OnGetScore(double value)
    {
        score += value;
        hitCount += 1;
        MonoSingleton<UIManager>.instance.RefreshGameUI();
    }

    public void OnGetDiamond(int i = 1)
    {
        diamond += i;
        MonoSingleton<UIManager>.instance.RefreshGameUI();
    }

    public void OnGetMuti(int i = 1)
    {
        muti += i;
        MonoSingleton<UIManager>.instance.RefreshGameUI();
    }

    private void ToGameRes()
    {
        state = GameState.End;
        MonoSingleton<UIManager>.instance.ShowGameRes();
    }
    #endregion

    #region 重置游戏

    //清理游戏，返回准备状态-换车、地图
    public void ClearGame()
    {
        StopCar();
        StopCreateCar();
        MonoSingleton<EffectSystem>.instance.ClearAll(true);
        ClearCar(false);
        cameraMgr.Reset(null);
        Destroy(player.gameObject);
        player = null;
        Destroy(map.tran.gameObject);
        state = GameState.Null;
    }

    /// <summary>
    /// 重置游戏
    /// </summary>
    /// <param name="isReady">是否载入地图,用于UpgradeMap</param>
    public void ResetGame(bool isReady = true)
    {
        // Keeps the current map and player object, puts the player back at the map's start point
        // and clears its crash and auto-drive flags.
        StopCar();
        StopCreateCar();
        MonoSingleton<EffectSystem>.instance.ClearAll(true);
        ClearCar(false);
        player.Reset(map.PlayerPos);
        player.IsCrash = false;
        player.IsAuto = false;
        if (isReady)
            GameReady();
    }

    /// <summary>
    /// 清除汽车
    /// </summary>
    /// <param name="destroy"></param>
    private void ClearCar(bool destroy = true)
    {
        foreach (var item in carPoolDic)
            item.Value.Clear(destroy);
    }


    /// <summary>
    /// 加载玩家小车
    /// </summary>
    /// <param name="idx"></param>
    public void LoadPlayerCar(int idx)
    {
        if (player != null)
            Destroy(player.gameObject);
        //加载玩家
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/PlayerCar/PlayerCar_" + idx), map.PlayerPos, Quaternion.identity);
        player = obj.GetComponent<PlayerCar>();
        player.Reset(map.PlayerPos);
        //相机设置
        rippleEffect.SetPlayer(player.Tran);
        cameraMgr.Reset(player.Tran);
    }

    /// <summary>
    /// 升级地图
    /// </summary>
    public void UpgradeMap()
    {
        // CancelInvoke with no name drops every pending call on this object, including GameStart,
        // StopCar and ToGameRes from an earlier round.
        CancelInvoke();
        ClearCar();
        player.Rigid.useGravity = false;
        LoadMap();
        GameReady();
    }

    #endregion

    #region 对象池方法

    //汽车构造
    private AutoCar OnContructAutoCar(CarType carType)
    {
        // Loads the car prefab named after the enum member.
        GameObject item = Instantiate(Resources.Load<GameObject>("Prefabs/Car/" + carType.ToString()), Vector3.zero, Quaternion.identity);
        return item.GetComponent<AutoCar>();
    }
    private void OnAutoCarEnabled(object obj)
    {
        // Enabling and disabling toggle auto drive together with activity, so cars taken from a
        // pool come back driving and returned cars stop driving.
        var car = obj as AutoCar;
        car.IsAuto = true;
        car.gameObject.SetActive(true);
    }

    private void OnAutoCarDisabled(object obj)
    {
        var car = obj as AutoCar;
        car.IsAuto = false;
        car.gameObject.SetActive(false);
    }

    private void OnAutoCarDestroy(object obj)
    {
        var car = obj as AutoCar;
        Destroy(car.gameObject);
    }
    #endregion

    #region 销毁及保存

    private void OnDestroy()
    {
        CancelInvoke();
        Singleton<GameData>.instance.SaveData();
        Singleton<OfflineSystem>.instance.SaveOfflineTime();
    }
    private void OnApplicationQuit()
    {
        Singleton<GameData>.instance.SaveData();
        Singleton<OfflineSystem>.instance.SaveOfflineTime();
    }
    private void OnApplicationPause(bool pause)
    {
        // A pause with pause set to true can be the last callback a suspended mobile app gets, so
        // data and offline time are saved here as well as on quit and destroy.
        if (pause)
        {
            Singleton<GameData>.instance.SaveData();
            Singleton<OfflineSystem>.instance.SaveOfflineTime();
        }
    }

    #endregion

    #region 实体震动

    /// <summary>
    /// 震动
    /// </summary>
    /// <param name="ms">震动时长[1000ms=1s]</param>
    /// <param name="loop">-1为单次震动</param>
    public void AndroidShake(int ms, int loop = -1)
    {
        // Throttled on Time.time, which is scaled: calls at 1.0, 1.1 and 1.25 s vibrate only at
        // 1.0 and 1.25. During slow motion, 0.2 s of game time lasts longer in real time.
        float time = Time.time;
        if ((time - shakeTime) > 0.2f)
        {
            shakeTime = time;
            Singleton<PhonePluginHelper>.instance.OnVibrate(ms, loop, 0);
        }
    }

    #endregion
}
