/*
 * Connects the update flow's messages to a UIResUpdatePanel, not to UGUI_ResUpdatePanel. The
 * constructor creates the panel and registers twelve handlers on Global.Messenger. Each handler
 * passes its payload to one panel method and skips the call when viewer is null. Destroy removes
 * the same twelve handlers with the same generic signatures, so any listener added in the
 * constructor needs a matching removal there. Show, Hide and Update pass straight through to the
 * panel.
 */
using UnityEngine;

namespace ResUpdate
{
    /// <summary>
    /// 热更更新UI管理类
    /// </summary>
    class UIResUpdateCtrl
    {
        /// <summary>
        /// 热更界面逻辑
        /// </summary>
        private UIResUpdatePanel viewer;

        public UIResUpdateCtrl()
        {
            // Created before any listener is registered, so every handler has a panel to forward
            // to.
            viewer = new UIResUpdatePanel();
           
            // Each generic argument must match the payload type sent with that ID. For example,
            // DgMsg_HOTUPDATE_FILE_END carries a file name followed by a float progress.
            Global.Messenger.AddListener<string>(DgMsgID.DgMsg_SET_UI_VERNUM, OnSetVersionNumUI);                           // 更新界面显示的版本号
            Global.Messenger.AddListener(DgMsgID.DgMsg_HOTUPDATE_DOWNLOAD_START, OnHotUpdateStart);                         // 热更新开始
            Global.Messenger.AddListener<string>(DgMsgID.DgMsg_HOTUPDATE_FILE_BEGAIN, OnHotUpdateFileBegin);                // 单个文件开始下载
            Global.Messenger.AddListener<float>(DgMsgID.DgMsg_HOTUPDATE_FILE_SPEED, OnHotUpdateFileSpeed);                  // 单个文件下载速度
            Global.Messenger.AddListener<string, float>(DgMsgID.DgMsg_HOTUPDATE_FILE_END, OnHotUpdateFileEnd);              // 单个文件结束下载
            Global.Messenger.AddListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_START, OnPackageUpdateStart);                    // 安装包开始下载
            Global.Messenger.AddListener<double>(DgMsgID.DgMsg_PACKUPDATE_DOWNLOADING, OnPackageUpdating);                  // 安装包下载中 
            Global.Messenger.AddListener(DgMsgID.DgMsg_NOTICE_NOWIFI, OnNoticeNoWifi);                                      // 没有WIFI的提示
            Global.Messenger.AddListener(DgMsgID.DgMsg_NOTICE_PACKAGEUPDATE, OnNoticePackageUpdate);                        // 跳转更新安装包的提示
            Global.Messenger.AddListener<eDownLoadError>(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, OnHotUpdateDownLoadError);    // 热更下载错误提示
            Global.Messenger.AddListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_FAIL, OnPackUpdateDownloadFailed);              // 下载安装包失败           
            Global.Messenger.AddListener(DgMsgID.DgMsg_HOTUPDATE_RELOAD, OnHotUpdateReload);                                // 热替换DLL成功,重新加载
        }

        // 更新界面显示的版本号
        private void OnSetVersionNumUI(string versionNum)
        {
            if (viewer != null)
            {
                viewer.UpdateVersionUI(versionNum);
            }
        }

        // 热更新开始
        private void OnHotUpdateStart()
        {
            if (viewer != null )
            {
                viewer.SetHotUpdateLabel();
            }
        }

        // 单个文件开始下载
        private void OnHotUpdateFileBegin(string strFile)
        {
            // The file name is ignored; this message only turns the percent label back on.
            if (viewer != null)
            {
                viewer.ShowHotUpdateProgress();
            }
        }

        // 单个文件下载速度
        private void OnHotUpdateFileSpeed(float speed)
        {
            if (viewer != null)
            {
                // Passes the raw value through; the panel formats it with two decimals and a KB/S
                // suffix.
                viewer.HotUpdateSpeedUI(speed);
            }
        }

        // 热替换DLL成功
        private void OnHotUpdateReload()
        {
            if (viewer != null)
            {
                // Turns the panel back on and then opens the reload notice.
                viewer.ShowReload();
            }
        }

        // 单个文件结束下载
        private void OnHotUpdateFileEnd(string strFile, float progress)
        {
            if (viewer != null)
            {
                // Only the progress value is used, and it moves the hot-update bar directly.
                viewer.UpdataGameProgress(progress);
            }
        }

        // 热更下载错误提示
        private void OnHotUpdateDownLoadError(eDownLoadError error)
        {
            if (viewer != null)
            {
                viewer.ShowHotUpdateDownloadError(error);
                
            }
        }

        // 安装包开始下载
        private void OnPackageUpdateStart()
        {
            if ( viewer != null)
            {             
                // Shows the package bar and sets the language-specific Wi-Fi tip.
                viewer.SetPackageUpdateTips();
            }
        }

        // 安装包下载中
        private void OnPackageUpdating(double progress)
        {
            if (viewer != null)
            {
                // The progress is a 0–100 percentage, and the panel divides it by 100 for the
                // slider.
                viewer.UpdateDownLoadPackage(progress);
            }
        }

        //下载安装包失败
        private void OnPackUpdateDownloadFailed()
        {
            if (viewer != null)
            {
                viewer.ShowInstallPackageTips();
            }
        }

        // 没有WIFI的提示
        private void OnNoticeNoWifi()
        {
            if (viewer != null)
            {
                viewer.ShowNoWifiNotice();
            }
        }

        // 跳转更新安装包的提示
        private void OnNoticePackageUpdate()
        {
            if (viewer != null)
            {
                // This message opens the jump notice, not the panel's ShowPackageUpdateNotice.
                viewer.ShowPackageUpdateJumpNotice();
            }
        }


        public void Update()
        {
            // The panel's Update has an empty body, so this call currently changes nothing.
            if (viewer != null) viewer.Update();
        }

        public void Show(object arg = null)
        {
            // The panel ignores arg: it turns itself on and shows the no-network notice when
            // GameUtils reports no connection.
            if (viewer != null) viewer.Show(arg);
        }

        public void Hide()
        {
            if (viewer != null) viewer.Hide();
        }

        /// <summary>
        /// Removes the same twelve handler and payload-type pairs added in the constructor. It
        /// neither hides nor destroys the panel.
        /// </summary>
        public void Destroy()
        {
            Global.Messenger.RemoveListener<string>(DgMsgID.DgMsg_SET_UI_VERNUM, OnSetVersionNumUI);                           // 更新界面显示的版本号
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_HOTUPDATE_DOWNLOAD_START, OnHotUpdateStart);                         // 热更新开始
            Global.Messenger.RemoveListener<string>(DgMsgID.DgMsg_HOTUPDATE_FILE_BEGAIN, OnHotUpdateFileBegin);                // 单个文件开始下载
            Global.Messenger.RemoveListener<float>(DgMsgID.DgMsg_HOTUPDATE_FILE_SPEED, OnHotUpdateFileSpeed);                  // 单个文件下载速度
            Global.Messenger.RemoveListener<string, float>(DgMsgID.DgMsg_HOTUPDATE_FILE_END, OnHotUpdateFileEnd);              // 单个文件结束下载
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_START, OnPackageUpdateStart);                    // 安装包开始下载
            Global.Messenger.RemoveListener<double>(DgMsgID.DgMsg_PACKUPDATE_DOWNLOADING, OnPackageUpdating);                  // 安装包下载中 
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_NOTICE_NOWIFI, OnNoticeNoWifi);                                      // 没有WIFI的提示
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_NOTICE_PACKAGEUPDATE, OnNoticePackageUpdate);                        // 跳转更新安装包的提示
            Global.Messenger.RemoveListener<eDownLoadError>(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, OnHotUpdateDownLoadError);    // 热更下载错误提示
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_FAIL, OnPackUpdateDownloadFailed);              // 下载安装包失败
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_HOTUPDATE_RELOAD, OnHotUpdateReload);                                // 重新加载
        }

    }
}
