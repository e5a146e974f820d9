/*
 * Binds the sound and vibration toggles to their settings. Listeners are attached before isOn is
 * set, so a current setting that differs from a toggle's initial state fires its handler once,
 * including the click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting : MonoBehaviour
{
    void Start()
    {
        Toggle soundTg = transform.Find("SoundTg").GetComponent<Toggle>();
        soundTg.onValueChanged.AddListener(OnSoundTgClick);
        Toggle shakeTg = transform.Find("ShakeTg").GetComponent<Toggle>();
        shakeTg.onValueChanged.AddListener(OnShakeTgClick);

        soundTg.isOn = SoundManager.instance.IsEnableSound;
        shakeTg.isOn = PhonePluginHelper.instance.isVibrate;
    }

    private void OnSoundTgClick(bool isOn)
    {
        SoundManager.instance.PlaySound("BtnClick");
        SoundManager.instance.EnableAll(isOn);
    }

    private void OnShakeTgClick(bool isOn)
    {
        SoundManager.instance.PlaySound("BtnClick");
        GameData.instance.SetShake(isOn);
    }
}
