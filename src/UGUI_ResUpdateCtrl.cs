/*
 * Bridges update-progress messages from the global messenger to one UGUI_ResUpdatePanel. The
 * constructor creates the panel and registers twelve message handlers, and each handler forwards
 * its payload, or only the event, to one panel method. The owner passes Update, Show and Hide
 * straight through. The owner must call Destroy to unregister the same twelve handlers, and
 * Destroy does not tear down the panel.
 */
using GFramework;
using UnityEngine;

namespace ResUpdate
{
    internal class UGUI_ResUpdateCtrl
    {
        /// <summary>
        /// Set in the constructor and never reassigned in this class, so every null check below
        /// passes after construction and serves only as a guard.
        /// </summary>
        UGUI_ResUpdatePanel viewer = null;
        public UGUI_ResUpdateCtrl()
        {
            viewer = new UGUI_ResUpdatePanel();
            
            // Each registration pairs a message ID with a handler whose parameter types must match
            // the generic arguments the sender broadcasts with. Destroy removes the same pairs
            // with identical type arguments, so any change here must be mirrored there.
            Global.Messenger.AddListener<string>(DgMsgID.DgMsg_SET_UI_VERNUM, OnSetVersionNumUI);
            Global.Messenger.AddListener(DgMsgID.DgMsg_HOTUPDATE_DOWNLOAD_START, OnHotUpdateStart);
            Global.Messenger.AddListener<string>(DgMsgID.DgMsg_HOTUPDATE_FILE_BEGAIN, OnHotUpdateFileBegin);
            Global.Messenger.AddListener<float>(DgMsgID.DgMsg_HOTUPDATE_FILE_SPEED, OnHotUpdateFileSpeed);
            Global.Messenger.AddListener<string, float>(DgMsgID.DgMsg_HOTUPDATE_FILE_END, OnHotUpdateFileEnd);
            Global.Messenger.AddListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_START, OnPackageUpdateStart);
            Global.Messenger.AddListener<double>(DgMsgID.DgMsg_PACKUPDATE_DOWNLOADING, OnPackageUpdating);
            Global.Messenger.AddListener(DgMsgID.DgMsg_NOTICE_NOWIFI, OnNoticeNoWifi);
            Global.Messenger.AddListener(DgMsgID.DgMsg_NOTICE_PACKAGEUPDATE, OnNoticePackageUpdate);
            Global.Messenger.AddListener<eDownLoadError>(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, OnHotUpdateDownLoadError);
            Global.Messenger.AddListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_FAIL, OnPackUpdateDownloadFailed);
            Global.Messenger.AddListener(DgMsgID.DgMsg_HOTUPDATE_RELOAD, OnHotUpdateReload);
        }

        private void OnSetVersionNumUI(string versionNum)
        {
            if (viewer != null)
            {
                viewer.UpdateVersionUI(versionNum);
            }
        }

        private void OnHotUpdateStart()
        {
            if (viewer != null)
            {
                viewer.SetHotUpdateLabel();
            }
        }

        /// <summary>
        /// The file name is ignored, so each file start only makes the progress display visible.
        /// </summary>
        private void OnHotUpdateFileBegin(string strFile)
        {
            if (viewer != null)
            {
                viewer.ShowHotUpdateProgress();
            }
        }

        private void OnHotUpdateFileSpeed(float speed)
        {
            if (viewer != null)
            {
                viewer.HotUpdateSpeedUI(speed);
            }
        }

        /// <summary>
        /// The log line is written before the null check, so it appears even when there is no
        /// panel.
        /// </summary>
        private void OnHotUpdateReload()
        {
            Debug.Log(string.Format("<ResUpdate> OnHotUpdateReload: viewer:{0}", viewer));

            if (viewer != null)
            {
                viewer.ShowReload();
            }
        }

        /// <summary>
        /// Only the progress value reaches the panel and strFile is dropped.
        /// </summary>
        private void OnHotUpdateFileEnd(string strFile, float progress)
        {
            if (viewer != null)
            {
                viewer.UpdataGameProgress(progress);
            }
        }

        private void OnHotUpdateDownLoadError(eDownLoadError error)
        {
            if (viewer != null)
            {
                viewer.ShowHotUpdateDownloadError(error);
            }
        }

        private void OnPackageUpdateStart()
        {
            if (viewer != null)
            {
                viewer.SetPackageUpdateTips();
            }
        }

        /// <summary>
        /// Package progress arrives as a double, unlike the float used for hot-update file
        /// progress, and is passed on unchanged.
        /// </summary>
        private void OnPackageUpdating(double progress)
        {
            if (viewer != null)
            {
                viewer.UpdateDownLoadPackage(progress);
            }
        }

        private void OnNoticeNoWifi()
        {
            if (viewer != null)
            {
                viewer.ShowNoWifiNotice();
            }
        }

        private void OnNoticePackageUpdate()
        {
            if (viewer != null)
            {
                viewer.ShowPackageUpdateJumpNotice();
            }
        }

        private void OnPackUpdateDownloadFailed()
        {
            if (viewer != null)
            {
                viewer.ShowInstallPackageTips();
            }
        }

        /// <summary>
        /// This class has no base type and is not a Unity component, so the panel updates only when
        /// the owner calls this.
        /// </summary>
        public void Update()
        {
            if (viewer != null) viewer.Update();
        }

        public void Show(object arg = null)
        {
            if (viewer != null) viewer.Show(arg);
        }

        public void Hide()
        {
            if (viewer != null) viewer.Hide();
        }

        /// <summary>
        /// Removes exactly the twelve handlers added in the constructor, one for one, with matching
        /// type arguments. In the shown code this is the only way to stop the messenger from
        /// invoking this controller.
        /// </summary>
        public void Destroy()
        {
            Global.Messenger.RemoveListener<string>(DgMsgID.DgMsg_SET_UI_VERNUM, OnSetVersionNumUI);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_HOTUPDATE_DOWNLOAD_START, OnHotUpdateStart);
            Global.Messenger.RemoveListener<string>(DgMsgID.DgMsg_HOTUPDATE_FILE_BEGAIN, OnHotUpdateFileBegin);
            Global.Messenger.RemoveListener<float>(DgMsgID.DgMsg_HOTUPDATE_FILE_SPEED, OnHotUpdateFileSpeed);
            Global.Messenger.RemoveListener<string, float>(DgMsgID.DgMsg_HOTUPDATE_FILE_END, OnHotUpdateFileEnd);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_START, OnPackageUpdateStart);
            Global.Messenger.RemoveListener<double>(DgMsgID.DgMsg_PACKUPDATE_DOWNLOADING, OnPackageUpdating);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_NOTICE_NOWIFI, OnNoticeNoWifi);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_NOTICE_PACKAGEUPDATE, OnNoticePackageUpdate);
            Global.Messenger.RemoveListener<eDownLoadError>(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, OnHotUpdateDownLoadError);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_FAIL, OnPackUpdateDownloadFailed);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_HOTUPDATE_RELOAD, OnHotUpdateReload);
        }
    }
}
