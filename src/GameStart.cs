/*
 * Starts the game scene before the UI: loads the saved player and game data, sets up GameManager,
 * then requests the ads.
 */
using UnityEngine;

public class GameStart : MonoBehaviour
{
    private void Awake()
    {
        Singleton<PlayerData>.instance.Init();
        Singleton<GameData>.instance.InitData();
        MonoSingleton<GameManager>.instance.Init();
        Singleton<ADSManager>.instance.OnBeginLoadADS();
    }
}
