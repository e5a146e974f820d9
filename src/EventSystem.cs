/*
 * Game events by integer id (EventDefine's constants): Broadcast calls every handler registered for
 * that id, with the argument it is given.
 */
using System;
using System.Collections.Generic;

namespace Framework
{
    public static class EventSystem
    {
        private static readonly Dictionary<int, Action<object>> handlers = new Dictionary<int, Action<object>>();

        public static void Register(int id, Action<object> handler)
        {
            handlers.TryGetValue(id, out var current);
            handlers[id] = current + handler;
        }

        public static void Broadcast(int id, object arg = null)
        {
            if (handlers.TryGetValue(id, out var handler))
                handler?.Invoke(arg);
        }
    }
}
