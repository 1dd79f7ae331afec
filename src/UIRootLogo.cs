/*
 * Runs the launcher logo sequence under a UIRoot and broadcasts DgMsg_LOGO_FINISH when it ends.
 * InitUI finds the logo node, picks which download-screen logo to show by language, nation and SDK
 * platform, and hides every logo stage. It then either finishes at once for the IGS nation or
 * starts a coroutine that plays a fullscreen movie. After the movie, four stages run in a fixed
 * order: each TweenAlpha's finish callback starts the next stage, and a missing node skips
 * straight ahead. AllFinish uses a flag so the broadcast goes out only once.
 */
using Global;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ResUpdate
{
    class UIRootLogo
    {
        private bool m_bTimeDown = false;
        private float m_fTimeDown = 0.0f;

        private bool m_bFirstPlay = false;
        private UIRoot m_root = null;

        private Transform transLogo = null;

        private Transform logoCCTVObj = null;
        private TweenAlpha logoCCTVTA = null;

        private Transform logoObj = null;
        private TweenAlpha logoTA = null;

        private Transform logoWorkObj = null;
        private TweenAlpha logoWorkTA = null;

        private Transform announceObj = null;
        private TweenAlpha announceTA = null;

        private GameObject PapalogoObj = null;
        private TweenAlpha PapalogoTA = null;
        private string logopic = null;

        private GameObject m_uiRoot;

        private GameObject ixvovelObj = null;
        private TweenAlpha ixvovelLogoTwAlpha = null;

        private bool m_isMoiveEnd = false;

        public void InitUI()
        {
            m_uiRoot = GameObject.Find("ui_root");
            m_root = m_uiRoot.GetComponent<UIRoot>();

            transLogo = m_uiRoot.transform.Find("Camera/GameUIRoot/ui_Logo");
            // If the logo node is missing, the whole sequence is skipped and the finish message is
            // sent right away.
            if (transLogo == null)
            {
                Global.Messenger.Broadcast(DgMsgID.DgMsg_LOGO_FINISH);
                return;
            }

            // 如果是简体中文，根据官渠配置分发
            if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
            {
                Transform trans_logo1 = m_uiRoot.transform.Find("Camera/GameUIRoot/ui_download/Sprite_logo2/1");
                Transform trans_logo2 = m_uiRoot.transform.Find("Camera/GameUIRoot/ui_download/Sprite_logo2/2");
                // Both children must exist, otherwise their active state is left as it is. For SEA
                // both are hidden. Elsewhere, an exact match of the SDK platform value shows child
                // "1", and any other value, null included, shows child "2".
                if (trans_logo1 != null && trans_logo2 != null)
                {
                    if (UpdateConfig.GameNation.Equals(eNation.SEA))
                    {
                        trans_logo1.gameObject.SetActive(false);
                        trans_logo2.gameObject.SetActive(false);
                    }
                    else
                    {
                        string enjoyName = SDKBridge.GetGameSDKConfigPlatForm("ixvovel_sgzj2");
                        if (enjoyName == "android2_seldalio")
                        {
                            trans_logo1.gameObject.SetActive(true);
                            trans_logo2.gameObject.SetActive(false);
                        }
                        else {
                            trans_logo1.gameObject.SetActive(false);
                            trans_logo2.gameObject.SetActive(true);
                        }
                    }
                }
            }

            Transform bgObj = transLogo.Find("bgSpr");

            // Every stage starts hidden and is shown only when its turn in the chain comes.
            logoCCTVObj = transLogo.Find("cctv");
            if (logoCCTVObj != null)
                logoCCTVObj.gameObject.SetActive(false);

            logoObj = transLogo.Find("Sprite");
            if (logoObj != null)
                logoObj.gameObject.SetActive(false);

            logoWorkObj = transLogo.Find("Sprite02");
            if (logoWorkObj != null)
                logoWorkObj.gameObject.SetActive(false);

            announceObj = transLogo.Find("jiankang");
            if (announceObj != null)
                announceObj.gameObject.SetActive(false);

            PapalogoObj = transLogo.transform.Find("PapapLogo").gameObject;
            PapalogoTA = PapalogoObj.GetComponent<TweenAlpha>();
            PapalogoObj.SetActive(false);
            PapalogoTA.enabled = false;

            // IGS
            if (UpdateConfig.GameNation.Equals(eNation.IGS))
            {
                if (logoObj != null)
                    logoObj.gameObject.SetActive(false);

                // 打开主页
                OnIGSFinish();
            }
            else
            {
                // StartCoroutine needs a MonoBehaviour, so the coroutine runs on the UIRoot
                // component and stops if that object is destroyed.
                m_root.StartCoroutine(PlayMovie());
            }
        }

        void OnIGSFinish()
        {
            BuryPointManager.Instance().Step("Start_IGSFinish");
            AllFinish();
        }

        // cctv logo
        void OnPlayCCTVLogo()
        {
            if (logoCCTVObj != null)
            {
                logoCCTVObj.gameObject.SetActive(true);
                logoCCTVTA = logoCCTVObj.GetComponent<TweenAlpha>();
                logoCCTVTA.enabled = true;
                // The tween's finish is pointed at the next stage. ResetToBeginning before
                // PlayForward makes the fade start again from its first value, even if it has run
                // before.
                logoCCTVTA.SetOnFinished(OnPlayLogo);
                logoCCTVTA.ResetToBeginning();
                logoCCTVTA.PlayForward();
            }
            // 直接 播放logo
            else 
            {
                OnPlayLogo();
            }
        }

        // logo
        void OnPlayLogo()
        {
            BuryPointManager.Instance().Step("Start_Logo1");

            if (logoObj != null)
            {
                logoObj.gameObject.SetActive(true);
                logoTA = logoObj.GetComponent<TweenAlpha>();
                logoTA.enabled = true;
                logoTA.SetOnFinished(OnPlayWorkLogo);
                logoTA.ResetToBeginning();
                logoTA.PlayForward();
            }
            // 直接播放
            else
            {
                OnPlayWorkLogo();
            }
        }

        // 研发logo
        void OnPlayWorkLogo()
        {
            BuryPointManager.Instance().Step("Start_Logo2");

            if (logoWorkObj != null)
            {
                logoWorkObj.gameObject.SetActive(true);
                logoWorkTA = logoWorkObj.GetComponent<TweenAlpha>();
                logoWorkTA.enabled = true;
                logoWorkTA.SetOnFinished(OnPlayJianKang);
                logoWorkTA.ResetToBeginning();
                logoWorkTA.PlayForward();
            }
            // 直接播放图片二
            else
            {
                OnPlayJianKang();
            }
        }

        // 健康忠告
        void OnPlayJianKang()
        {
            BuryPointManager.Instance().Step("Start_Logo3");
            if (announceObj != null)
            {
                announceObj.gameObject.SetActive(true);
                announceTA = announceObj.GetComponent<TweenAlpha>();
                announceTA.enabled = true;
                // The last stage ends the chain in AllFinish instead of starting another stage.
                announceTA.SetOnFinished(AllFinish);
                announceTA.ResetToBeginning();
                announceTA.PlayForward();
            }
            // 直接播放
            else 
            {
                AllFinish();
            }
        }

        // 全部结束
        public void AllFinish()
        {
            // The flag makes AllFinish broadcast at most once, whichever path reaches it and
            // however many times it is called.
            if (m_bFirstPlay)
                return;
            m_bFirstPlay = true;

            Global.Messenger.Broadcast(DgMsgID.DgMsg_LOGO_FINISH);
        }

        IEnumerator PlayMovie()
        {
            // The movie path is built from the lowercased language, so GameLanguage "zh-Hans"
            // gives "video/zh-hans/head.mp4". Hidden mode shows no playback controls, and Fill
            // scales the movie to cover the screen.
            Handheld.PlayFullScreenMovie(string.Format("video/{0}/head.mp4", UpdateConfig.GameLanguage.ToLower()), Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
            // The two yields let the current frame end and one more frame pass before the first
            // logo stage starts.
            yield return new WaitForEndOfFrame();
            yield return null;
            OnPlayCCTVLogo();
        }

        // 逻辑循环
        public void Update()
        {
            // The logo node is destroyed only once the end flag is set. Nulling the field keeps
            // later frames and OnDestroy from destroying it again.
            if (m_isMoiveEnd)
            {
                if (transLogo != null)
                {
                    UnityEngine.Object.DestroyImmediate(transLogo.gameObject);
                    transLogo = null;
                }
            }
        }

        public void OnDestroy()
        {
            if (transLogo != null)
            {
                UnityEngine.Object.DestroyImmediate(transLogo.gameObject);
            }
        }

        // 获取全屏的宽度
        public int GetFullWidth()
        {
            // Scales the screen to the root's active height. With activeHeight 720 and a 2560x1440
            // screen, the factor is 0.5 and the width is CeilToInt(1280) = 1280.
            float factor = (float)m_root.activeHeight / Screen.height;
            int width = Mathf.CeilToInt(Screen.width * factor);
            return width;
        }

        // 获取全屏的高度
        public int GetFullHeigh()
        {
            // The same factor applied to the screen height gives about activeHeight; a 1440-pixel
            // height with activeHeight 720 returns 720.
            float factor = (float)m_root.activeHeight / Screen.height;
            int height = Mathf.CeilToInt(Screen.height * factor);
            return height;
        }

        // 获取偏差屏幕坐标
        public Vector3 GetAstrictScreenVec3()
        {
            // The y component is the full width times 0.5625, so a width of 1280 gives (1280, 720,
            // 0).
            int w = GetFullWidth();
            float r = 0.5625f;
            return new Vector3(w, w * r, 0);
        }

        void ResetSceneOrientation()
        {
            // Auto-rotation stays on but is limited to the two landscape orientations, so the
            // device can flip between them but never turns to portrait.
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
        }
    }
}
