/*
 * Reuses objects made by a construct function. Get hands out a pooled object, or constructs one,
 * and calls enable; Remove takes it back and calls disable, or destroys it. GetAll lists what is
 * handed out and not taken back.
 */
using System;
using System.Collections.Generic;

public class ObjectPool
{
    private readonly Func<object> construct;
    private readonly Action<object> onDestroy;
    private readonly Action<object> onEnable;
    private readonly Action<object> onDisable;
    private readonly Stack<object> free = new Stack<object>();
    private readonly List<object> used = new List<object>();

    public ObjectPool(Func<object> construct, Action<object> onDestroy = null, Action<object> onEnable = null, Action<object> onDisable = null)
    {
        this.construct = construct;
        this.onDestroy = onDestroy;
        this.onEnable = onEnable;
        this.onDisable = onDisable;
    }

    public object Get()
    {
        object obj = free.Count > 0 ? free.Pop() : construct();
        used.Add(obj);
        onEnable?.Invoke(obj);
        return obj;
    }

    public void Remove(object obj, bool destroy = false)
    {
        if (!used.Remove(obj))
            return;
        if (destroy)
        {
            onDestroy?.Invoke(obj);
        }
        else
        {
            onDisable?.Invoke(obj);
            free.Push(obj);
        }
    }

    public List<object> GetAll()
    {
        return new List<object>(used);
    }

    /// <param name="destroy">true destroys every object the pool holds; false takes back the handed-out ones</param>
    public void Clear(bool destroy)
    {
        foreach (var obj in used.ToArray())
            Remove(obj, destroy);
        if (destroy)
        {
            while (free.Count > 0)
                onDestroy?.Invoke(free.Pop());
        }
    }
}
