/*
 * Plays particle effects by name (ResDefine's Effect_ names) from one pool per name. An effect
 * goes back to its pool when its particle system stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectSystem : MonoSingleton<EffectSystem>
{
    /// <summary>
    /// Made on the first Play of a name and kept; the disable callback stops each effect that goes
    /// back into its pool.
    /// </summary>
    private readonly Dictionary<string, ObjectPool> pools = new Dictionary<string, ObjectPool>();
    /// <summary>
    /// Every effect handed out and not yet returned, with the name whose pool it came from;
    /// ClearAll and the stop callback look the pool up through it.
    /// </summary>
    private readonly Dictionary<EffectObject, string> playing = new Dictionary<EffectObject, string>();

    public void Play(string name, Vector3 pos)
    {
        if (!pools.TryGetValue(name, out var pool))
        {
            // No enable callback is given, so a reused effect is readied only by the Init and Play
            // calls below.
            pool = new ObjectPool(() => OnConstruct(name), OnEffectDestroy, null, OnEffectDisabled);
            pools[name] = pool;
        }
        var effect = pool.Get() as EffectObject;
        effect.transform.position = pos;
        effect.Init(name, OnEffectStopped);
        playing[effect] = name;
        effect.Play();
        effect.GetComponent<ParticleSystem>().Emit(1);
    }

    /// <param name="recycle">true returns the stopped effects to their pools; false destroys them</param>
    public void ClearAll(bool recycle)
    {
        // Iterates a copy because each pass removes its entry from playing.
        foreach (var pair in new List<KeyValuePair<EffectObject, string>>(playing))
        {
            playing.Remove(pair.Key);
            pair.Key.GetComponent<ParticleSystem>().Stop();
            pools[pair.Value].Remove(pair.Key, !recycle);
        }
    }

    private object OnConstruct(string name)
    {
        var go = Instantiate(Resources.Load<GameObject>("Prefabs/Effect/" + name), transform);
        go.SetActive(false);
        var effect = go.GetComponent<EffectObject>();
        if (effect == null)
            effect = go.AddComponent<EffectObject>();
        return effect;
    }

    private void OnEffectStopped(string name, EffectObject effect)
    {
        // Remove is false for an effect that ClearAll already took back, so a late stop callback
        // returns nothing twice.
        if (playing.Remove(effect))
            pools[name].Remove(effect);
    }

    private void OnEffectDisabled(object obj)
    {
        (obj as EffectObject).Stop();
    }

    private void OnEffectDestroy(object obj)
    {
        Destroy((obj as EffectObject).gameObject);
    }
}
