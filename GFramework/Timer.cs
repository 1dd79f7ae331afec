/*
 * Repeating timers ticked by a hidden engine component that is created on first use. Each Timer
 * adds itself on construction, and the component advances every timer each frame, dropping those
 * whose Tick returns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GFramework
{
    /// <summary>
    /// 定时器：每interval秒回调一次counter(次数), repeat为-1时一直重复直到Destroy
    /// </summary>
    public class Timer
    {
        private float m_fInterval;
        private int m_nRepeat;
        private Action<int> m_counter;
        private float m_fElapsed = 0f;
        private int m_nCount = 0;
        private bool m_bDestroyed = false;

        public Timer(float interval, int repeat, Action<int> counter)
        {
            m_fInterval = interval;
            m_nRepeat = repeat;
            m_counter = counter;
            // Registers at once, so the timer starts ticking at the next component Update without
            // a separate start call.
            TimerComponent.Add(this);
        }

        public void Destroy()
        {
            m_bDestroyed = true;
        }

        // 返回false时移除
        internal bool Tick(float deltaTime)
        {
            if (m_bDestroyed) return false;
            m_fElapsed += deltaTime;
            // At most one callback fires per tick and leftover time carries over, e.g. interval 1
            // with ticks of 0.6 and 0.6 fires on the second tick and keeps 0.2.
            if (m_fElapsed >= m_fInterval)
            {
                m_fElapsed -= m_fInterval;
                m_nCount++;
                m_counter(m_nCount);
            }
            // Checked after the callback, so a Destroy called inside it removes the timer this
            // frame; with repeat 3 the timer is dropped right after the third callback.
            return !m_bDestroyed && (m_nRepeat < 0 || m_nCount < m_nRepeat);
        }
    }

    /// <summary>
    /// 由引擎每帧驱动定时器
    /// </summary>
    internal class TimerComponent : MonoBehaviour
    {
        private static TimerComponent s_instance;
        private List<Timer> m_listTimer = new List<Timer>();

        public static void Add(Timer timer)
        {
            if (s_instance == null)
                s_instance = new GameObject("GFramework.Timer").AddComponent<TimerComponent>();
            s_instance.m_listTimer.Add(timer);
        }

        void Update()
        {
            // Iterates a copy, so timers created or removed during callbacks do not break the
            // loop; new ones tick from the next frame.
            foreach (Timer timer in m_listTimer.ToArray())
            {
                if (!timer.Tick(Time.deltaTime)) m_listTimer.Remove(timer);
            }
        }
    }
}
