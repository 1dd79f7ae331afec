// Stand-in for NGUI: plain widget components, a linear TweenAlpha and a click listener. Not the real library.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text { get; set; } = "";
}

public class UISlider : MonoBehaviour
{
    public float value { get; set; }
}

public class UIPanel : MonoBehaviour
{
    public float alpha { get; set; } = 1f;
}

public class UIRoot : MonoBehaviour
{
    public int activeHeight = 1080;
}

public class UISprite : MonoBehaviour
{
    public int width { get; set; }
    public int height { get; set; }
}

public class TweenAlpha : MonoBehaviour
{
    public float from = 1f;
    public float to = 0f;
    public float duration = 1f;
    /// <summary>
    /// Here this is a plain field that nothing applies, whereas NGUI's TweenAlpha writes its value
    /// onto the widget or panel alpha.
    /// </summary>
    public float value = 1f;
    private Action m_onFinished;
    private float m_elapsed;
    private bool m_playing;

    public void SetOnFinished(Action callback) => m_onFinished = callback;

    public void ResetToBeginning()
    {
        m_elapsed = 0f;
        value = from;
    }

    // As in NGUI, playing also enables the component.
    public void PlayForward()
    {
        m_playing = true;
        enabled = true;
    }

    private void Update()
    {
        if (!m_playing)
        {
            return;
        }
        m_elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Math.Min(1f, m_elapsed / duration);
        value = from + (to - from) * t;
        if (t >= 1f)
        {
            m_playing = false;
            m_onFinished?.Invoke();
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}
