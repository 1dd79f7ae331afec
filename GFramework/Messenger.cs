/*
 * Keeps one combined delegate per event key and invokes it on broadcast, with overloads for zero,
 * one or two arguments. A listener and its broadcast must use the same argument types for a key,
 * because the stored delegate is cast back to that signature. Keys are boxed enum values, so equal
 * numbers from different enum types are separate events.
 */
using System;
using System.Collections.Generic;
using GFramework;

namespace GFramework
{
    public delegate void Callback();
    public delegate void Callback<T>(T arg1);
    public delegate void Callback<T, U>(T arg1, U arg2);
}

namespace Global
{
    /// <summary>
    /// 消息中心：按消息ID保存监听，广播时依次调用（只在主线程使用）
    /// </summary>
    public static class Messenger
    {
        /// <summary>
        /// Holds only keys with at least one listener; Remove drops a key when its last handler
        /// goes.
        /// </summary>
        private static Dictionary<Enum, Delegate> s_dictEvent = new Dictionary<Enum, Delegate>();

        public static void AddListener(Enum eventType, Callback handler) { Add(eventType, handler); }
        public static void AddListener<T>(Enum eventType, Callback<T> handler) { Add(eventType, handler); }
        public static void AddListener<T, U>(Enum eventType, Callback<T, U> handler) { Add(eventType, handler); }

        public static void RemoveListener(Enum eventType, Callback handler) { Remove(eventType, handler); }
        public static void RemoveListener<T>(Enum eventType, Callback<T> handler) { Remove(eventType, handler); }
        public static void RemoveListener<T, U>(Enum eventType, Callback<T, U> handler) { Remove(eventType, handler); }

        public static void Broadcast(Enum eventType)
        {
            // Throws InvalidCastException if the key's listeners were added with a different
            // signature.
            Callback callback = (Callback)Get(eventType);
            if (callback != null) callback();
        }

        public static void Broadcast<T>(Enum eventType, T arg1)
        {
            Callback<T> callback = (Callback<T>)Get(eventType);
            if (callback != null) callback(arg1);
        }

        public static void Broadcast<T, U>(Enum eventType, T arg1, U arg2)
        {
            Callback<T, U> callback = (Callback<T, U>)Get(eventType);
            if (callback != null) callback(arg1, arg2);
        }

        private static void Add(Enum eventType, Delegate handler)
        {
            Delegate d;
            s_dictEvent.TryGetValue(eventType, out d);
            // Combining with a null existing delegate yields the handler itself. Adding a handler
            // of another delegate type under the same key throws ArgumentException, and adding the
            // same handler twice makes it run twice.
            s_dictEvent[eventType] = Delegate.Combine(d, handler);
        }

        private static void Remove(Enum eventType, Delegate handler)
        {
            Delegate d;
            if (!s_dictEvent.TryGetValue(eventType, out d)) return;
            // Removes only the last matching occurrence, and changes nothing if the handler was
            // never added.
            d = Delegate.Remove(d, handler);
            if (d == null) s_dictEvent.Remove(eventType);
            else s_dictEvent[eventType] = d;
        }

        private static Delegate Get(Enum eventType)
        {
            Delegate d;
            s_dictEvent.TryGetValue(eventType, out d);
            return d;
        }
    }
}
