/*
 * Plays the sound clips of ResDefine by name, loaded from Resources under Sound/, each on its own
 * AudioSource under one object that survives scene loads.
 */
using UnityEngine;

public static class SoundSystem
{
    private static Transform root;

    public static SoundObject Play(string name, bool loop)
    {
        return Play(name, Vector3.zero, loop);
    }

    public static SoundObject Play(string name, Vector3 pos, bool loop)
    {
        if (root == null)
        {
            root = new GameObject("SoundSystem").transform;
            Object.DontDestroyOnLoad(root.gameObject);
        }
        var go = new GameObject(name);
        go.transform.SetParent(root);
        go.transform.position = pos;
        var sound = go.AddComponent<SoundObject>();
        sound.Play(Resources.Load<AudioClip>("Sound/" + name), loop);
        return sound;
    }
}
