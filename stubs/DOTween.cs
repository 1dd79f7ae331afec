// Stand-in for DOTween (DG.Tweening): linear Color tweens with delay and OnComplete, driven by the frame loop. Not the real library.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal TweenCallback onComplete;
        internal int createdFrame = EngineLoop.frameCount;
        private double m_elapsed;
        private bool m_started;

        internal abstract float Duration { get; }

        internal abstract void Begin();
        internal abstract void Apply(float t);

        // Advances by one frame; returns true once the tween has finished.
        internal bool Advance(float deltaTime)
        {
            m_elapsed += deltaTime;
            if (m_elapsed < delay)
            {
                return false;
            }
            if (!m_started)
            {
                m_started = true;
                Begin();
            }
            float t = Duration <= 0f ? 1f : (float)Math.Min(1.0, (m_elapsed - delay) / Duration);
            Apply(t);
            if (t < 1f)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        private static TweenDriver s_driver;

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Register(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, Lerp));
        }

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            Color end = new Color(0f, 0f, 0f, endValue);
            return Register(new TweenerCore<Color, Color, ColorOptions>(getter, setter, end, duration,
                (from, to, t) => new Color(from.r, from.g, from.b, from.a + (to.a - from.a) * t)));
        }

        /// <summary>
        /// Every tween in this stub moves linearly, whereas DOTween applies an OutQuad ease by
        /// default.
        /// </summary>
        private static Color Lerp(Color from, Color to, float t)
        {
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
                from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        private static T Register<T>(T tween) where T : Tween
        {
            if (s_driver == null)
            {
                s_driver = new GameObject("[DOTween]").AddComponent<TweenDriver>();
            }
            s_driver.tweens.Add(tween);
            return tween;
        }
    }

    // The hidden component that advances all tweens once per frame.
    internal class TweenDriver : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.createdFrame == EngineLoop.frameCount)
                {
                    continue;
                }
                bool finished;
                try
                {
                    finished = tween.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    finished = true;
                }
                if (finished)
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            // The target is only stored here and nothing looks it up, whereas DOTween uses it for
            // calls such as killing every tween on a target.
            t.target = target;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        private readonly DOGetter<T1> m_getter;
        private readonly DOSetter<T1> m_setter;
        private readonly T2 m_endValue;
        private readonly float m_duration;
        private readonly Func<T1, T2, float, T1> m_lerp;
        private T1 m_startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            m_getter = getter;
            m_setter = setter;
            m_endValue = endValue;
            m_duration = duration;
            m_lerp = lerp;
        }

        internal override float Duration => m_duration;
        internal override void Begin() => m_startValue = m_getter();
        internal override void Apply(float t) => m_setter(m_lerp(m_startValue, m_endValue, t));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions { }
}
