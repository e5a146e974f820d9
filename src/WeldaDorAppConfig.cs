/*
 * Asset holding the SDK keys, the ad unit IDs and the OpenADS switch that ADSManager loads from
 * Resources; OpenADS false fakes ad readiness and rewards.
 */
using UnityEngine;

[System.Serializable]
public class WeldaDorAppConfig : ScriptableObject
{
    public bool isAuditing;
    public bool OpenADS;
    public string atGameSceneName = string.Empty;
    public string AppID = "";
    public string ApiKey = "";
    public string InterstitialAdID = "";
    public string InterstitialPictureAdID = "";
    public string RewardAdID = "";
    public string ActiveAdID = "";
}
