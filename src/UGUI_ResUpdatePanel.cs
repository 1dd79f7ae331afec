/*
 * Runs the TextMeshPro version of the download screen for the update flow. The constructor finds
 * ugui_download under UILayer/Canvas, turns it on and caches its sliders and labels, leaving the
 * labels blank, the sliders at 0 and both bar groups hidden. Callers then push values in: version
 * text, a hot-update size label, download speed, a 0–1 ratio for the hot-update bar and a 0–100
 * percentage for the package bar. The hot-update bar group is shown on the first progress call,
 * which bProcess tracks. Each call builds a new notice dialog and passes it the panel's parent
 * transform, except the no-network notice, which gets the panel's own transform.
 */
using System;
using System.Collections.Generic;
using GFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ResUpdate
{
        /// <summary>
        /// UGUI更新显示面板
        /// </summary>
        class UGUI_ResUpdatePanel
        {
            //UNITY 对象
            private GameObject m_objUI = null;
            /// <summary>
            /// Every child lookup by path starts from this transform, so paths such as
            /// safetyarea/center/processBar are relative to ugui_download.
            /// </summary>
            private Transform m_uiTrans = null;

            // 数据管理器
            private UpdateDataManager dataMgr => UpdateDataManager.Instance;

            // 当前下载进度
            private float fDownloadProgress = 0.0f; // 当前下载进度
            /// <summary>
            /// The first UpdataGameProgress call sets this, so the hot-update bar group is
            /// activated and its percent label disabled only once.
            /// </summary>
            private bool bProcess = false;
            private bool m_bCheckSpeed = false;
            private float m_fTimeTemp = 0f;
            private int m_nMaxCount = 1;
            private List<float> m_listAllTime = new List<float>();

            // unity
            private GameObject ui_root;
            //进度条
            private Slider barSlider; // 进度条
            private GameObject processBarObj;
            private TextMeshProUGUI versionLab; // 进度标签
            private TextMeshProUGUI labSpeed;   // 速度标签
            private TextMeshProUGUI dowloadLab;   // 更新标签
            private TextMeshProUGUI labProcessBar; // 进度比标签
            private TextMeshProUGUI labDownloadProgress; // 当前下载进度（ 更新界面的 ）
                                                     //更新提示
            private TextMeshProUGUI downLoadDesLb; // 更新提示描述文本   
            private GameObject objDownloadProcessBar;
            private Slider barDownloadSlider; // 进度


            /// <summary>
            /// 构造UGUI的加载UI界面
            /// </summary>
            public UGUI_ResUpdatePanel()
        {
            // The object must already be in the scene, because the next line throws when Find
            // returns null.
            m_objUI = GameObject.Find("UILayer/Canvas/ugui_download");
            m_objUI.SetActive(true);
            m_uiTrans = m_objUI.transform;

            // 创建UI对象
            OnCreate();          

        }        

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
            // Clears only the hot-update slider, its container and the version label. After this,
            // UpdateVersionUI does nothing because of its null check.
            barSlider = null;
            processBarObj = null;
            versionLab = null;
             
        }

        /// <summary>
        /// 获取UI对象
        /// </summary>
        public bool GetUIObject()
        {
            // Looks up each widget by path and resets it: labels blank, sliders at 0, and both bar
            // containers hidden until an update starts.
            if (m_objUI != null)
            {
                // 进度条
                processBarObj = m_uiTrans.Find("safetyarea/center/processBar").gameObject;
                if (processBarObj != null)
                {                   
                    // The slider is on the loading child and its percent text lab4 sits under it,
                    // so both lookups go through the processBar path.
                    barSlider = m_uiTrans.Find("safetyarea/center/processBar/loading").GetComponent<Slider>();
                    labProcessBar = m_uiTrans.Find("safetyarea/center/processBar/loading/lab4").GetComponent<TextMeshProUGUI>();
                    dowloadLab = m_uiTrans.Find("safetyarea/center/processBar/lab1").GetComponent<TextMeshProUGUI>();
                    labSpeed = m_uiTrans.Find("safetyarea/center/processBar/wangsu").GetComponent<TextMeshProUGUI>();
                    this.labSpeed.text = "";

                    // The version label is under topleft, outside processBar, but it is fetched in
                    // this block as well.
                    versionLab = m_uiTrans.Find("safetyarea/topleft/lbl_version").GetComponent<TextMeshProUGUI>();
                    this.barSlider.value = 0f;
                    this.versionLab.text = "";
                    this.processBarObj.SetActive(false);
                }

                // 更新提示
                this.objDownloadProcessBar = GetChild("safetyarea/center/banbengengxin");
                if (this.objDownloadProcessBar != null)
                {
                    labDownloadProgress = m_uiTrans.Find("safetyarea/center/banbengengxin/loading/lab4").GetComponent<TextMeshProUGUI>();
                    this.labDownloadProgress.text = "";

                    downLoadDesLb = m_uiTrans.Find("safetyarea/center/banbengengxin/tishi").GetComponent<TextMeshProUGUI>();
                    barDownloadSlider = m_uiTrans.Find("safetyarea/center/banbengengxin/loading").GetComponent<Slider>();
                    barDownloadSlider.value = 0f;
                    objDownloadProcessBar.SetActive(false);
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
            // Transform.Find takes a slash-separated path relative to m_uiTrans and returns null
            // if any part of it is missing.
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
                // The no-network notice gets this panel's own transform, unlike the notices
                // further down, which get its parent.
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
            // Picks the template by exact match on UpdateConfig.GameLanguage, and any other code
            // leaves the label as it was. Example: "en" with strVersion "1.2.3" gives "Current
            // version：1.2.3".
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

            // Above 1024 KB the MB total is printed, otherwise the KB total, each with two
            // decimals. A KB total of 512.5 gives "512.50KB", exactly 1024 still reads
            // "1024.00KB", and an MB total of 3.5 gives "3.50MB".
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

            // The server app version goes in the parentheses after the size. Unlike
            // UpdateVersionUI, a language that matches none of the codes falls back to the
            // simplified Chinese text.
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
                // The speed is shown in KB per second with two decimals, so 153.456 becomes
                // "153.46KB/S".
                this.labSpeed.text = string.Format("{0}KB/S", speed.ToString("f2"));
            }
        }

        /// <summary>
        /// 显示进度
        /// </summary>
        public void ShowHotUpdateProgress()
        {
            // Turns the percent label back on; UpdataGameProgress (on its first call) and
            // SetPackageUpdateTips both turn it off.
            this.labProcessBar.enabled = true;
        }

        /// <summary>
        /// 更新进度条显示
        /// </summary>
        public void UpdataGameProgress(float ratio)
        {
            // The first call shows the hot-update bar and disables the percent label. Later calls
            // only move the bar and rewrite the text, which stays hidden until
            // ShowHotUpdateProgress runs.
            if (bProcess == false)
            {
                this.bProcess = true;
                this.processBarObj.SetActive(true);

                this.labProcessBar.enabled = false;
            }
            // Negative ratios are raised to 0, and there is no upper limit here. A ratio of 0.457
            // shows "45%" because the int cast truncates.
            if (ratio <= 0) ratio = 0.0f;
            this.barSlider.value = ratio;
            labProcessBar.text = string.Format("{0}%", (int)(ratio * 100));
        }

        /// <summary>
        /// 安装包更新提示
        /// </summary>
        public void SetPackageUpdateTips()
        {
            // Only zh-Hant, zh-Hans and en have a tip, so for kr or any other code the tip keeps
            // its earlier text. The package bar is shown and the hot-update percent label hidden
            // in every case.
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
            // The input is a 0–100 percentage, scaled to 0–1 for the slider. For example, 37.8
            // puts the slider at 0.378 and the label reads "37%".
            this.fDownloadProgress = (float)progress;
            this.fDownloadProgress /= 100.0f;

            if (this.fDownloadProgress <= 0) this.fDownloadProgress = 0.0f;
            this.barDownloadSlider.value = this.fDownloadProgress;
            labDownloadProgress.text = string.Format("{0}%", (int)(fDownloadProgress * 100));
        }

        // --------------------- 通知面板 -------------
        public void ShowReload()
        {
            Debug.Log($"<ResUpdate> ShowReload m_objUI: {m_objUI}");
            if (m_objUI != null)
                m_objUI.SetActive(true);
            // Turns the panel back on before adding the reload notice, which gets the panel's
            // parent transform.
            UINotice_ReLoad reloadNotice = new UINotice_ReLoad(m_uiTrans.parent);
            reloadNotice.Show(null);
        }
        
        // 没有WIFI的提示
        public void ShowNoWifiNotice()
        {
            UINotice_HotUpdate hotUpdateNotice = new UINotice_HotUpdate(m_uiTrans.parent);
            hotUpdateNotice.Show(null);
        }

        // 显示热更新下载错误
        public void ShowHotUpdateDownloadError(eDownLoadError error)
        {
            UINotice_DownloadFailed downloadError = new UINotice_DownloadFailed(m_uiTrans.parent);
            downloadError.UpdataGameDownloadError(error);
            downloadError.Show(null);
        }

        // 跳转更新安装包的提示
        public void ShowPackageUpdateNotice()
        {
            // Reports the step name to BuryPointManager first, then passes the notice the remote
            // version and the package size, in that order, as a two-element object array.
            BuryPointManager.Instance().Step("Update_PackageUptUI",null);
            UINotice_PackUpdate packUpdateNotice = new UINotice_PackUpdate(m_uiTrans.parent);
            packUpdateNotice.Show(new object[] { dataMgr.remoteVisVersion,dataMgr.nPackageSize });
        }

        // 跳转更新安装包的提示
        public void ShowPackageUpdateJumpNotice()
        {
            UINotice_PackUpdateJump packUpdateJumpNotice = new UINotice_PackUpdateJump(m_uiTrans.parent);
            packUpdateJumpNotice.Show(null);
        }

        //下载安装包失败提示。
        public void ShowInstallPackageTips()
        {
            UINotice_InstallFailed installFailedNotice = new UINotice_InstallFailed(m_uiTrans.parent);
            installFailedNotice.Show(null);
        }
    }
}
