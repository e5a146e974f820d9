/*
 * Holds the sound-effect and music on/off flags, which are read from PlayerPrefs when the instance
 * is created and written back whenever they change, and forwards play requests to SoundSystem.
 * Only one music track is tracked at a time, in _bgmObject.
 */
using UnityEngine;

/// <summary>
/// 音频管理器
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// Both flags are stored as 0 or 1 and default to 1, so sound and music are on until the player
    /// turns them off.
    /// </summary>
    private int _enabledSound = PlayerPrefs.GetInt("SET_SOUND", 1);
    private int _enabledBGM = PlayerPrefs.GetInt("SET_BGM", 1);

    private SoundObject _bgmObject;

    public bool IsEnableSound
    {
        get { return _enabledSound == 1; }
    }

    public bool IsEnableBGM
    {
        get { return _enabledBGM == 1; }
    }

    public void PlaySound(string name, bool loop = false)
    {
        if (_enabledSound == 0)
            return;
        SoundSystem.Play(name, loop);
    }

    public void PlaySound(string name, Vector3 pos, bool loop = false)
    {
        if (_enabledSound == 0)
            return;
        SoundSystem.Play(name, pos, loop);
    }

    public void PlayBGM(string name, bool loop = true)
    {
        if (_enabledBGM == 0)
            return;
        // Any running track is stopped before the new one starts, so only one track is tracked.
        StopBGM();
        _bgmObject = SoundSystem.Play(name, loop);
    }

    public void StopBGM()
    {
        if (_bgmObject != null)
        {
            _bgmObject.Stop(false);
            _bgmObject = null;
        }
    }

    public void PauseBGM()
    {
        if (_bgmObject != null) _bgmObject.Pause();
    }

    public void UnPauseBGM()
    {
        if (_bgmObject != null) _bgmObject.UnPause();
    }

    public void SetBGMVolume(float volume)
    {
        if (_bgmObject != null) _bgmObject.SetVolume(volume);
    }

    public float GetBGMVolume()
    {
        if (_bgmObject != null)
            return _bgmObject.GetVolume();
        // -1 stands for no track playing.
        return -1;
    }

    public void EnableAll(bool b)
    {
        EnableSound(b);
        EnableBGM(b);
    }

    public void EnableSound(bool b)
    {
        _enabledSound = b ? 1 : 0;
        PlayerPrefs.SetInt("SET_SOUND", _enabledSound);
    }

    public void EnableBGM(bool b)
    {
        _enabledBGM = b ? 1 : 0;
        PlayerPrefs.SetInt("SET_BGM", _enabledBGM);
        // Switching music off pauses the track instead of stopping it, so switching it back on
        // resumes from the same point.
        if (b)
            UnPauseBGM();
        else
            PauseBGM();
    }
}
