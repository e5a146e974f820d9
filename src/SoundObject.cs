/*
 * One playing sound. A sound that is not looped removes itself once its clip has played.
 */
using UnityEngine;

public class SoundObject : MonoBehaviour
{
    private AudioSource source;
    private bool paused;

    internal void Play(AudioClip clip, bool loop)
    {
        source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    /// <param name="destroy">true also removes the sound's object</param>
    public void Stop(bool destroy)
    {
        source.Stop();
        if (destroy)
            Destroy(gameObject);
    }

    public void Pause()
    {
        paused = true;
        source.Pause();
    }

    public void UnPause()
    {
        paused = false;
        source.UnPause();
    }

    public void SetVolume(float volume)
    {
        source.volume = volume;
    }

    public float GetVolume()
    {
        return source.volume;
    }

    private void Update()
    {
        if (!source.loop && !paused && !source.isPlaying)
            Destroy(gameObject);
    }
}
