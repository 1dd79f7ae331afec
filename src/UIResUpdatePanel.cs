/*
 * Runs the NGUI version of the download screen, using UISlider, UILabel, UISprite and UIRoot. The
 * constructor finds ui_download, sizes its background sprites to the screen, sets the panel alpha
 * to 1, caches and resets its widgets, and then turns the panel off until Show is called. Its data
 * methods match UGUI_ResUpdatePanel: version text, hot-update size and speed, a 0–1 hot-update bar
 * and a 0–100 package bar. Here, though, the bars move without a percent string being written.
 * Each notice is created per call and given this panel's own transform.
 * UpdateConfig.bIsFullScreenAdapt decides whether the background is capped at 16:9 and whether the
 * background mask is shown.
 */
using System.Collections.Generic;
using GFramework;
using UnityEngine;

namespace ResUpdate
{
    /// <summary>
    /// 更新显示面板
    /// </summary>
    class UIResUpdatePanel
    {
        GameObject m_objUI = null;
        Transform m_uiTrans = null;

        // 数据管理器
        private UpdateDataManager dataMgr => UpdateDataManager.Instance;

        //进度条
        private UISlider barSlider; // 进度条
        private GameObject processBarObj;
        private UILabel versionLab; // 进度标签
        private float fDownloadProgress = 0.0f; // 当前下载进度
        /// <summary>
        /// The first UpdataGameProgress call sets this, so the bar container is activated only
        /// once.
        /// </summary>
        private bool bProcess = false;
        private UILabel labSpeed;   // 速度标签
        private bool m_bCheckSpeed = false;
        private float m_fTimeTemp = 0f;
        private int m_nMaxCount = 1;
        private List<float> m_listAllTime = new List<float>();
        //更新提示
        private UILabel dowloadLab;   // 更新标签
        private UILabel labProcessBar; // 进度比标签
        private UILabel labDownloadProgress; // 当前下载进度（ 更新界面的 ）
        private UILabel downLoadDesLb; // 更新提示描述文本   
        private GameObject objDownloadProcessBar;
        private UISlider barDownloadSlider; // 进度

        /// <summary>
        /// Set only in InitAdaption, so ShowBgMask and HideBgMask do nothing before it runs.
        /// </summary>
        private GameObject ui_root;

        public UIResUpdatePanel()
        {
            // The object must be in the scene, because the next line throws when Find returns
            // null.
            m_objUI = GameObject.Find("ui_download");
            m_uiTrans = m_objUI.transform;
            // Needs m_uiTrans to be set and runs before OnCreate and before the panel is turned
            // off.
            InitAdaption();// 界面自适应和背景填充的尝试
            UIPanel panel = m_objUI.GetComponent<UIPanel>();
            panel.alpha = 1;

            OnCreate();          

            // Starts hidden, while the UGUI panel turns itself on; Show makes it visible.
            m_objUI.SetActive(false);

        }
        #region 背景填充和界面变化
        protected void InitAdaption()
        {
            // 动态填充背景和界面位置的调整
            ui_root = GameObject.Find("ui_root");

            UIRoot uiRoot = ui_root.GetComponent<UIRoot>();

            // ratio converts screen pixels to UIRoot units, and 0.5625 is 9/16, which keeps the
            // sprite at 16:9. Example: activeHeight 1080 on a 2340x1080 screen gives ratio 1 and
            // width 2340, so gaofentu becomes 2340 x 1316 (1316.25 truncated).
            float ratio = (float)uiRoot.activeHeight / Screen.height;
            int width = Mathf.CeilToInt(Screen.width * ratio);
            float raioV = 0.5625f;
            Vector3 forUnityScale = new Vector3(width, width * raioV, 0);

            // The sprite is resized only when both the gaofentu child and its UISprite exist.
            var gaofentu = m_uiTrans.Find("gaofentu");
            if (gaofentu != null)
            {
                var gaofentus = gaofentu.GetComponent<UISprite>();
                if (gaofentus != null)
                {
                    gaofentus.width = (int)forUnityScale.x;
                    gaofentus.height = (int)forUnityScale.y;
                }
            }
            var bgSpr = m_uiTrans.Find("bgSpr");
            if (bgSpr != null)
            {
                var activeHeight = uiRoot.activeHeight;
                int bgHeight = Mathf.CeilToInt(activeHeight);

                // This part uses Screen.currentResolution, while the gaofentu sizing above uses
                // Screen.width and Screen.height.
                int realWidthInPX = Screen.currentResolution.width;
                int realHeightInPX = Screen.currentResolution.height;
                float resolutionR = 1920f;
                float resolutionH = 1080f;
                float resoluraio = resolutionR / resolutionH;
                float realraio = (float)realWidthInPX / realHeightInPX;
                // Without full-screen adaptation the aspect is capped at 1920/1080. A 2340x1080
                // device with activeHeight 1080 then gets a background width of ceil(1.778 × 1080)
                // = 1920, while with adaptation on it gets 2340.
                if (UpdateConfig.bIsFullScreenAdapt == false)
                    realraio = realraio <= resoluraio ? realraio : resoluraio;
                int uiWforBg = Mathf.CeilToInt(realraio * activeHeight);

                var bgSprBg = bgSpr.GetComponent<UISprite>();
                if (bgSprBg != null)
                {
                    bgSprBg.width = uiWforBg;
                    // Height is the UIRoot active height.
                    bgSprBg.height = bgHeight;
                }              
            }


            // With full-screen adaptation on, the ui_BgMask object under ui_root is hidden;
            // otherwise it is shown.
            if (UpdateConfig.bIsFullScreenAdapt)
                HideBgMask();
            else
                ShowBgMask();
        }

        public void ShowBgMask()
        {
            // 显示背景层级的
            if (ui_root != null)
            {
                // When ui_root is set, the mask path must exist, because .gameObject on a null
                // Find result throws.
                var uiMaskRootGo = ui_root.transform.Find("Camera/GameUIRoot/ui_BgMask").gameObject;
                if (uiMaskRootGo)
                    uiMaskRootGo.SetActive(true);
            }
        }
        public void HideBgMask()
        {
            // 隐藏背景层级的
            if (ui_root != null)
            {
                var uiMaskRootGo = ui_root.transform.Find("Camera/GameUIRoot/ui_BgMask").gameObject;
                if (uiMaskRootGo)
                    uiMaskRootGo.SetActive(false);
            }
        }
        #endregion

        #region MyRegion 保持原来的代码
        /// <summary>
        /// 创建UI对象
        /// </summary>
        protected bool OnCreate()
        {
            bool bFind = GetUIObject();

            if (bFind)
            {
                
            }

            return bFind;
        }

        /// <summary>
        /// 销毁资源
        /// </summary>
        public void OnDestroy()
        {
            barSlider = null;
            processBarObj = null;
            versionLab = null;
             
        }

        /// <summary>
        /// 获取UI对象
        /// </summary>
        public bool GetUIObject()
        {
            // The processBar widgets are looked up with no container check, so each of these paths
            // must exist. The package-download widgets are still guarded by GetChild.
            if (m_objUI != null)
            {
                // 进度条
                processBarObj = m_uiTrans.Find("processBar").gameObject;
                 
                   
                    barSlider = m_uiTrans.Find("processBar/loading_di").GetComponent<UISlider>();
                    labProcessBar = m_uiTrans.Find("processBar/loading_di/lab4").GetComponent<UILabel>();
                    dowloadLab = m_uiTrans.Find("processBar/lab1").GetComponent<UILabel>();
                    labSpeed = m_uiTrans.Find("processBar/wangsu").GetComponent<UILabel>();
                    this.labSpeed.text = "";

                    // The version label is the child named lab, directly under the panel root.
                    versionLab = m_uiTrans.Find("lab").GetComponent<UILabel>();
                    this.barSlider.value = 0f;
                    this.versionLab.text = "";
                    this.processBarObj.SetActive(false);
                
                // 更新提示
                this.objDownloadProcessBar = GetChild("banbengengxin");
                if (this.objDownloadProcessBar != null)
                {
                    // Transform.Find also finds inactive children, so turning the container off
                    // first does not affect the lookups below.
                    this.objDownloadProcessBar.SetActive(false);

                    labDownloadProgress = m_uiTrans.Find("banbengengxin/loading_di/lab4").GetComponent<UILabel>();
                    this.labDownloadProgress.text = "";

                    this.downLoadDesLb = m_uiTrans.Find("banbengengxin/tishi").GetComponent<UILabel>();
                    this.barDownloadSlider = m_uiTrans.Find("banbengengxin/loading_di").GetComponent<UISlider>();                    
                    this.barDownloadSlider.value = 0f;
                }
            }


            // The result is true whichever lookups succeeded.
            return true;
        }

        /// <summary>
        /// 获取子对象
        /// </summary>
        protected virtual GameObject GetChild(string strPath)
        {
            Transform child = m_uiTrans.Find(strPath);

            if (child == null)
            {
                return null;
            }

            return child.gameObject;
        }


        /// <summary>
        /// 显示界面
        /// </summary>
        public void Show(object arg = null)
        {
            if (m_objUI != null)
                m_objUI.SetActive(true);

            // 如果网络不通，弹出网络链接不成功对话框
            if (GameUtils.curNetworkType == NetworkType.Unable)
            {
                UINotice_NoNet uiNoNetNotice = new UINotice_NoNet(m_uiTrans);
                uiNoNetNotice.Show(null);
            }
        }

        /// <summary>
        /// 隐藏界面
        /// </summary>
        public void Hide()
        {
            if (m_objUI != null) m_objUI.SetActive(false);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// 更新界面显示的版本号
        /// </summary>
        public void UpdateVersionUI(string strVersion)
        {
            // Only the four listed codes change the label. For example, zh-Hans with "2.0.1" gives
            // "当前版本：2.0.1", and any other code leaves the old text.
            if (this.versionLab != null)
            {
                // 通过语言配置文件来设置本地化--2017-6-1 増加
                if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                    this.versionLab.text = string.Format("當前版本：{0}", strVersion);
                else if (UpdateConfig.GameLanguage.Equals("kr"))
                    this.versionLab.text = string.Format("현재버전:{0}", strVersion);
                else if(UpdateConfig.GameLanguage.Equals("zh-Hans"))
                    this.versionLab.text = string.Format("当前版本：{0}", strVersion);
                else if(UpdateConfig.GameLanguage.Equals("en"))
                    this.versionLab.text = string.Format("Current version：{0}", strVersion);
            }
        }

        /// <summary>
        /// 设置热更新显示文字
        /// </summary>
        public void SetHotUpdateLabel()
        {
            string strValue;

            // Exactly 1024 KB still takes the KB branch, giving "1024.00KB". Above that, the MB
            // total is printed with two decimals.
            if (dataMgr.fHotUpdateTotalKB > 1024.0f)
            {
                strValue = dataMgr.fHotUpdateTotalMB.ToString("f2");
                strValue += "MB";
            }
            else
            {
                strValue = dataMgr.fHotUpdateTotalKB.ToString("f2");
                strValue += "KB";
            }

            // A language that matches none of the codes falls back to the simplified Chinese
            // download text.
            string strHostVersion = dataMgr.serverVerList.m_strAppVisVersion;

            // 通过语言配置文件来设置本地化--2017-6-1 増加
            if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                dowloadLab.text = string.Format("正在更新{0}數據（{1}）",strValue, strHostVersion );
            else if (UpdateConfig.GameLanguage.Equals("kr"))
                dowloadLab.text = string.Format("{0} 업데이트 중입니다（{1}）", strValue, strHostVersion);
            else if (UpdateConfig.GameLanguage.Equals("en"))
                dowloadLab.text = string.Format("Updating {0} data（{1}）", strValue, strHostVersion);
            else
                dowloadLab.text = string.Format("正在更新{0}数据（{1}）", strValue, strHostVersion);

            m_bCheckSpeed = true;
        }
        

        /// <summary>
        /// 设置热更新下载速度
        /// </summary>
        public void HotUpdateSpeedUI(float speed)
        {
            {
                // Two decimals with a KB/S suffix, so 80.4 shows "80.40KB/S".
                this.labSpeed.text = string.Format("{0}KB/S", speed.ToString("f2"));
            }
        }

        /// <summary>
        /// 显示进度
        /// </summary>
        public void ShowHotUpdateProgress()
        {
            // Turns the percent label back on after UpdataGameProgress or SetPackageUpdateTips has
            // disabled it.
            this.labProcessBar.enabled = true;
        }

        /// <summary>
        /// 更新进度条显示
        /// </summary>
        public void UpdataGameProgress(float ratio)
        {
            // The first call shows the bar container and disables the percent label. Later calls
            // only move the slider.
            if (bProcess == false)
            {
                this.bProcess = true;
                this.processBarObj.SetActive(true);

                this.labProcessBar.enabled = false;
            }
            // Negative ratios become 0. No percent text is written, so labProcessBar keeps
            // whatever text it already has.
            if (ratio <= 0) ratio = 0.0f;
            this.barSlider.value = ratio;
        }

        /// <summary>
        /// 安装包更新提示
        /// </summary>
        public void SetPackageUpdateTips()
        {
            // Only zh-Hant, zh-Hans and en set a tip, so kr keeps the earlier text. The container
            // is shown in every case.
            if (downLoadDesLb != null)
            {
                // 通过语言配置文件来设置本地化--2017-6-1 増加
                if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                    downLoadDesLb.text = "建議在WIFI模式下載遊戲安裝包";
                else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                    downLoadDesLb.text = "建议在WIFI模式下载游戏安装包";
                else if(UpdateConfig.GameLanguage.Equals("en"))
                    downLoadDesLb.text = "It’s advised to download installation package with Wi-Fi";
            }

            this.objDownloadProcessBar.SetActive(true);
            if (labProcessBar != null) this.labProcessBar.enabled = false;
        }

        /// <summary>
        /// 下载安装包中
        /// </summary>
        public void UpdateDownLoadPackage(double progress)
        {
            // The 0–100 input is scaled to 0–1, so 62.5 puts the slider at 0.625. Negative values
            // become 0, and no label text is updated.
            this.fDownloadProgress = (float)progress;
            this.fDownloadProgress /= 100.0f;

            if (this.fDownloadProgress <= 0) this.fDownloadProgress = 0.0f;
            this.barDownloadSlider.value = this.fDownloadProgress;
        }

        // --------------------- 通知面板 -------------
        public void ShowReload()
        {
            if (m_objUI != null)
                m_objUI.SetActive(true);
            // This notice, like every notice method below, gets the panel's own transform rather
            // than its parent.
            UINotice_ReLoad reloadNotice = new UINotice_ReLoad(m_uiTrans);
            reloadNotice.Show(null);
        }
        
        // 没有WIFI的提示
        public void ShowNoWifiNotice()
        {
            UINotice_HotUpdate hotUpdateNotice = new UINotice_HotUpdate(m_uiTrans);
            hotUpdateNotice.Show(null);
        }

        // 显示热更新下载错误
        public void ShowHotUpdateDownloadError(eDownLoadError error)
        {
            UINotice_DownloadFailed downloadError = new UINotice_DownloadFailed(m_uiTrans);
            downloadError.UpdataGameDownloadError(error);
            downloadError.Show(null);
        }

        // 跳转更新安装包的提示
        public void ShowPackageUpdateNotice()
        {
            // Records the step name before building the notice, which receives the remote version
            // and then the package size.
            BuryPointManager.Instance().Step("Update_PackageUptUI",null);
            UINotice_PackUpdate packUpdateNotice = new UINotice_PackUpdate(m_uiTrans);
            packUpdateNotice.Show(new object[] { dataMgr.remoteVisVersion,dataMgr.nPackageSize });
        }

        // 跳转更新安装包的提示
        public void ShowPackageUpdateJumpNotice()
        {
            UINotice_PackUpdateJump packUpdateJumpNotice = new UINotice_PackUpdateJump(m_uiTrans);
            packUpdateJumpNotice.Show(null);
        }

        //下载安装包失败提示。
        public void ShowInstallPackageTips()
        {
            UINotice_InstallFailed installFailedNotice = new UINotice_InstallFailed(m_uiTrans);
            installFailedNotice.Show(null);
        }
        #endregion
    }
}
