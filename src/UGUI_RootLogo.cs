/*
 * Plays the startup logo sequence on a uGUI canvas and announces its end with the
 * DgMsg_LOGO_FINISH message. InitUI locates the logo root and its children, then StartLogo fades
 * the first logo. Each DOTween completion callback starts the next stage, and a missing stage is
 * skipped by calling its completion handler directly. The chain ends in AllFinish, and OnDestroy
 * later removes the whole logo object. DOTween_Extensions adds the Image tweens the sequence uses.
 */
using System;
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Object = UnityEngine.Object;
using Global;

namespace ResUpdate
{
    // DG.Tweening的扩展类
    public static class DOTween_Extensions
    {
        /// <summary>
        /// Tweens all four channels of the Image color from the current value to endValue over
        /// duration seconds; SetTarget ties the tween to the Image so DOTween calls that act by
        /// target can find it.
        /// </summary>
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            var tweener = DOTween.To(() => target.color, x => target.color = x, endValue, duration);
            tweener.SetTarget(target);
            return tweener;
        }

        /// <summary>
        /// DOTween.ToAlpha changes only the alpha channel and leaves red, green and blue as they
        /// are.
        /// </summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            var tweener = DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration);
            tweener.SetTarget(target);
            return tweener;
        }
    }

    public class UGUI_RootLogo
    {
        // 总的logo 用于没有logo时自动销毁
        private GameObject m_objLogo = null;
        // cctv
        private Transform m_Logo1 = null;
        // 研发logo
        private Transform m_Logo2 = null;
        private Transform m_Logo2_1 = null;
        private Transform m_Logo2_2 = null;
        // 健康忠告
        private Transform m_Logo3 = null;

        public void InitUI()
        {
            // 找到LOGO
            m_objLogo = GameObject.Find("UILayer/Canvas/ugui_logo");
            // Without the logo object there is nothing to show, so the finish message goes out at
            // once and no tween starts.
            if (m_objLogo == null)
            {
                Global.Messenger.Broadcast(DgMsgID.DgMsg_LOGO_FINISH);
                return;
            }

            m_Logo1 = m_objLogo.transform.Find("safetyarea/center/logo1");
            m_Logo2 = m_objLogo.transform.Find("safetyarea/center/logo2");
            m_Logo2_1 = m_objLogo.transform.Find("safetyarea/center/logo2/logo2_1");
            m_Logo2_2 = m_objLogo.transform.Find("safetyarea/center/logo2/logo2_2");
            m_Logo3 = m_objLogo.transform.Find("safetyarea/center/logo3");

            // 开始
            StartLogo();
        }

        // 开始
        void StartLogo()
        {
            BuryPointManager.Instance().Step("Start_Logo1");
            if (m_Logo1 != null)
            {
                // The logo stays fully visible for 2 seconds and then fades to transparent over 1
                // second, so this stage lasts 3 seconds before the next one begins.
                m_Logo1.GetComponent<Image>().DOFade(0f, 1f).SetDelay(2f).OnComplete(OnComplete_Logo1);
            }
            else
            {
                OnComplete_Logo1();
            }
        }

        void OnComplete_Logo1()
        {
            BuryPointManager.Instance().Step("Start_Logo2");
            if (m_Logo2 != null)
            {
                m_Logo2.gameObject.SetActive(true);
                // Both child images fade with the same delay and duration, but only this one's
                // completion advances the sequence; the second fade has no callback.
                m_Logo2_1.GetComponent<Image>().DOFade(0f, 1f).SetDelay(2f).OnComplete(OnComplete_Logo2);
                m_Logo2_2.GetComponent<Image>().DOFade(0f, 1f).SetDelay(2f);
            }
            else
            {
                OnComplete_Logo2();
            }
        }

        void OnComplete_Logo2()
        {
            AllFinish();
        }

        void OnComplete_Logo3()
        {
            AllFinish();
        }

        // 结束
        public void AllFinish()
        {
            Global.Messenger.Broadcast(DgMsgID.DgMsg_LOGO_FINISH);
        }

        // 逻辑循环
        public void Update()
        {
        }

        // 销毁Logo
        public void OnDestroy()
        {
            // DestroyImmediate removes the object in the same frame, and nulling the field makes a
            // second call do nothing.
            if (m_objLogo != null)
            {
                UnityEngine.Object.DestroyImmediate(m_objLogo.gameObject);
                m_objLogo = null;
            }
        }
    }
}
