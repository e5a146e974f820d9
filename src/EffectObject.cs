/*
 * Particle effect that reports to its owner, with the name given in Init, when its particle system
 * stops.
 */
using System;
using UnityEngine;

public class EffectObject : MonoBehaviour
{
    private Action<string, EffectObject> stopCallBack;
    private string effName;

    public void Init(string name ,Action<string,EffectObject> callback)
    {
        effName = name;
        stopCallBack = callback;
    }

    private void OnParticleSystemStopped()
    {
        // Unity calls this only when the system's stop action is Callback; Init must have run.
        stopCallBack(effName,this);
    }

    public void Play()
    {
        this.gameObject.SetActive(true);
    }

    public void Stop()
    {
        this.gameObject.SetActive(false);
    }
}
