/*
 * Drives the hot-update step of a state machine. Entering the state builds the local resource list
 * and requests the server's ResourceListInfo.xml. When the list arrives, CompareResourceList
 * deletes local files the server no longer lists and queues downloads for new or changed ones.
 * With nothing queued, the update finishes at once. Otherwise a DgMsg_HOTUPDATE_DOWNLOAD_START
 * message, sent directly when not on mobile data, sets a flag that makes OnUpdate pump the
 * downloader every frame. Each finished file is recorded in a cached list, and once all are done
 * the version files are rewritten and the finish messages broadcast.
 */
using UnityEngine;
using GFramework;
using System;
using System.Collections.Generic;

namespace ResUpdate
{
    class UpdateState : State
    {
        public UpdateState(int stateid = (int)UpdateStateType.UST_INVALID, State parent = null) : base(stateid, parent) { }
        /// <summary>
        /// Every update state reads the shared UpdateDataManager instance through this property, so
        /// all of them see the same version lists and flags.
        /// </summary>
        public UpdateDataManager dataMgr { get { return UpdateDataManager.Instance; } }
    }

    /// <summary>
    /// 状态  下载与更新
    /// </summary>
    class UpdateState_HotUpdate : UpdateState
    {
        /// <summary>
        /// Created once in OnStateInit; its callbacks report per-file begin, end, error and
        /// progress back to this state.
        /// </summary>
        private Downloader downLoader = null;

        private HttpObject m_requestResourceList = null;

        /// <summary>
        /// Set by the start message and cleared when every queued file is done; while it is true,
        /// OnUpdate pumps the downloader.
        /// </summary>
        private bool m_bDownLoading = false;

        //需要重启游戏的plugin
        string[] needReloadPlugins = { "framework.dll.unity3d", "gframework.dll.unity3d", "resupdate.dll.unity3d", "sdkplugins.dll.unity3d", "uegui.dll.unity3d", "scenebridge.dll.unity3d", "effectbridge.dll.unity3d" };

        public UpdateState_HotUpdate(int stateid, State parent) : base(stateid, parent) { }

        protected override void OnStateInit()
        {
            base.OnStateInit();
            downLoader = new Downloader();
            downLoader.Initialization();
            downLoader.OnDownloadBegain = OnDownloadBegin;
            downLoader.OnDownloadEnd = OnDownloadEnd;
            downLoader.OnDownloadError = OnDownloadError;
            downLoader.OnDownloading = OnDownloading;

            // These listeners let other code retry the list request, start the queued downloads
            // and retry a failed file by message; OnStateEnd removes the same three.
            Global.Messenger.AddListener(DgMsgID.DgMsg_DOWNLOAD_RESOURCELIST_RETRY, DownLoadResourseListFileFromServer);
            Global.Messenger.AddListener(DgMsgID.DgMsg_HOTUPDATE_DOWNLOAD_START, StartDownLoad);
            Global.Messenger.AddListener(DgMsgID.DgMsg_HOTUPDATE_FILE_RETRY, OnFileDownloadRetry);
        }

        protected override void OnStateBegin(System.Object[] parameter)
        {
            base.OnStateBegin(parameter);
            LSLog.Log(LSLogTag.Update, "[更新]进入热更新状态");
            ProcessResourseList();
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_DOWNLOAD_RESOURCELIST_RETRY, DownLoadResourseListFileFromServer);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_HOTUPDATE_DOWNLOAD_START, StartDownLoad);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_HOTUPDATE_FILE_RETRY, OnFileDownloadRetry);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Downloads advance only through this per-frame call, so nothing moves until
            // StartDownLoad has set the flag.
            if (m_bDownLoading) UpdateDownload();
        }

        //处理文件
        private void ProcessResourseList()
        {
            DownloadHelper.InitLocalUpdateResourceList();
            DownLoadResourseListFileFromServer();
        }

        //更新比对服务器版本文件
        private void DownLoadResourseListFileFromServer()
        {
            // If the server list, its URL or its app version is missing, no request is made and no
            // error is broadcast.
            if ((dataMgr.serverVerList != null && !string.IsNullOrEmpty(dataMgr.serverVerList.m_strUrl)) &&
                !string.IsNullOrEmpty(dataMgr.serverVerList.m_strAppVersion))
            {
                // The timestamp query gives each request a distinct URL, so a cached copy is not
                // reused. A URL "U/" with version "1.0" yields "U/1.0/ResourceListInfo.xml?p="
                // followed by the timestamp.
                string strurl = dataMgr.serverVerList.m_strUrl +
                                dataMgr.serverVerList.m_strAppVersion +
                                "/ResourceListInfo.xml?p=" + GameUtils.ClientTimeStamp;
                LSLog.Log(LSLogTag.Update, "[更新]下载服务器的ResourceList：" + strurl);
                m_requestResourceList = HttpManager.Instance.CreateHttpRequest(strurl);
                m_requestResourceList.OnHttpSucceed = OnResourseListHttpSucceed;
                m_requestResourceList.OnHttpError = OnResourseListHttpError;
                m_requestResourceList.OnHttpTimeOut = OnResourseListHttpTimeOut;
                BuryPointManager.Instance().Step("Update_RequestResList");
            }
        }

        private void OnResourseListHttpSucceed(string content)
        {
            LSLog.Log(LSLogTag.Update, "[更新]ResourceList下载成功");
            BuryPointManager.Instance().Step("Update_ResList_Succeed");
            // The server list must be parsed before CompareResourceList reads it.
            dataMgr.serverVerList.InitResourceInfoListFile(content);
            // 是否需要下载
            if (CompareResourceList())
            {
                // 移动网络下，先提示wifi下载
                if (GameUtils.curNetworkType == NetworkType.MOBILE)
                {
                    // On mobile data the download waits; only a later start message begins it.
                    Global.Messenger.Broadcast(DgMsgID.DgMsg_NOTICE_NOWIFI);
                }
                else
                {
                    Global.Messenger.Broadcast(DgMsgID.DgMsg_HOTUPDATE_DOWNLOAD_START);
                }
            }
            else
            {
                // With nothing to download, the update finishes here and the download flag is
                // never set.
                Global.Messenger.Broadcast(DgMsgID.DgMsg_COPY_SECOND_TO_FIRST);
                Global.Messenger.Broadcast(DgMsgID.DgMsg_UPDATE_FINISH);

                Debug.Log("<ResUpdate> OnResourseListHttpSucceed 热更新完成");
            }
        }

        private void OnResourseListHttpError(string error)
        {
            LSLog.Log(LSLogTag.Update, "[更新]ResourceList下载失败");
            BuryPointManager.Instance().Step("Update_ResList_Error");
            Global.Messenger.Broadcast(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, eDownLoadError.ResListFile);
        }

        private void OnResourseListHttpTimeOut(System.Object obj)
        {
            LSLog.Log(LSLogTag.Update, "[更新]ResourceList下载超时");
            BuryPointManager.Instance().Step("Update_ResList_TimeOver");
            Global.Messenger.Broadcast(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, eDownLoadError.ResListFile);
        }

        //比对版本文件 下载更新
        private bool CompareResourceList()
        {
            Dictionary<string, VersionInfo> localList = dataMgr.localUpdatedVerList.GetResourceList();
            Dictionary<string, VersionInfo> serverList = dataMgr.serverVerList.GetNationResourceList();

            //删除旧文件
            foreach (KeyValuePair<string, VersionInfo> itr1 in localList)
            {
                // Files kept locally but absent from the server list are deleted before any
                // download is queued.
                if (!serverList.ContainsKey(itr1.Key))
                {
                    dataMgr.localUpdatedVerList.DeleteFile(itr1.Key);
                }
            }

            bool bDownload = false;
            string ResUrl = dataMgr.serverVerList.m_strUrl +
                            dataMgr.serverVerList.m_strAppVersion + "/";
            foreach (KeyValuePair<string, VersionInfo> itr2 in serverList)
            {
                string vFile = itr2.Key;
                VersionInfo vInfo = itr2.Value;
                bool bCopy = false;
                // A file is queued when the local list lacks it or its MD5 string differs; an
                // equal MD5 means the file is skipped.
                if (!localList.ContainsKey(vFile))
                {
                    bCopy = true;
                }
                else
                {
                    VersionInfo vTempInfo;
                    localList.TryGetValue(vFile, out vTempInfo);
                    if (!vTempInfo.strMd5.Equals(vInfo.strMd5))
                    {
                        bCopy = true;
                    }
                }

                if (bCopy)
                {
                    // Passes the server URL, the final path in the persistent directory, a
                    // temporary path under "cache/", the file name, and the size parsed as an int.
                    // A non-numeric size makes int.Parse throw.
                    downLoader.StartDownLoad(ResUrl + vInfo.strFile,
                                             GameUtils.strPersistentDir + vInfo.strFile,
                                             GameUtils.strPersistentDir + "cache/" + vInfo.strFile,
                                             vInfo.strFile,
                                             int.Parse(vInfo.strSize));
                    // This is overwritten after each queued file, so it ends as the downloader's
                    // total for the whole batch.
                    dataMgr.fHotUpdateTotalKB = downLoader.GetTotalKB();
                    bDownload = true;
                }
            }
            return bDownload;
        }

        private void StartDownLoad()
        {
            LSLog.Log(LSLogTag.Update, "[更新]热更新开始下载");
            m_bDownLoading = true;
        }

        //更新下载
        private void UpdateDownload()
        {
            downLoader.UpdateDownload();

            // The batch counts as complete when the finished count reaches the queued count.
            if (downLoader.GetCurCount() == downLoader.GetTotalCount())
            {
                LSLog.Log(LSLogTag.Update, "[更新]热更新开始完成");
                Debug.Log("<ResUpdate> UpdateDownload 热更新完成");
                m_bDownLoading = false;

                Global.Messenger.Broadcast(DgMsgID.DgMsg_COPY_SECOND_TO_FIRST);
                // The local list merges the server's catch list and is saved as
                // version/ResourceListInfo.xml. The server config, marked ismini "0", is then
                // saved as version/version.xml, so both files hold the new versions.
                dataMgr.localUpdatedVerList.UpdateCatchElement(dataMgr.serverVerList.GetCatchListDict());
                byte[] data = System.Text.Encoding.Default.GetBytes(dataMgr.localUpdatedVerList.GetFile());
                downLoader.CreateFile(GameUtils.strPersistentDir + "version/ResourceListInfo.xml", data);

                dataMgr.serverVerList.m_xmlConfig.SetAttribute("ismini", "0");
                data = System.Text.Encoding.Default.GetBytes(dataMgr.serverVerList.GetVersionFile());
                downLoader.CreateFile(GameUtils.strPersistentDir + "version/version.xml", data);
                dataMgr.localUpdatedVerList.bMiniUpdate = false;
                dataMgr.localUpdatedVerList.m_strAppVersion = dataMgr.serverVerList.m_strAppVersion;
                dataMgr.localUpdatedVerList.m_strAppVisVersion = dataMgr.serverVerList.m_strAppVisVersion;
                // The UI gets the new visible version number before the finish and cache-clean
                // messages go out.
                Global.Messenger.Broadcast(DgMsgID.DgMsg_SET_UI_VERNUM, dataMgr.serverVerList.m_strAppVisVersion);
                Global.Messenger.Broadcast(DgMsgID.DgMsg_UPDATE_FINISH);
                Global.Messenger.Broadcast(DgMsgID.DgMsg_CLEAN_SECOND_CACHE);
            }
        }

        private void OnDownloadBegin(string strFile)
        {
            Global.Messenger.Broadcast(DgMsgID.DgMsg_HOTUPDATE_FILE_BEGAIN, strFile);
        }

        //当前网速 单位kb
        private void OnDownloading(long bytes)
        {
            // Converts bytes to KB; 51200 bytes gives 50.0.
            Global.Messenger.Broadcast(DgMsgID.DgMsg_HOTUPDATE_FILE_SPEED, bytes / 1024.0f / 1.0f);
        }

        private void OnDownloadEnd(string strFile)
        {
            // Divides the downloaded KB by the total KB, so 512000 bytes of a 1000 KB batch gives
            // 0.5.
            float percent = downLoader.downloadedBytes / 1024.0f / downLoader.GetTotalKB();
            Global.Messenger.Broadcast(DgMsgID.DgMsg_HOTUPDATE_FILE_END, strFile, percent);

            string vmd5 = dataMgr.serverVerList.GetFileMd5(strFile);
            string vSize = dataMgr.serverVerList.GetFileSize(strFile);
            // After each file, the local list takes the server's MD5 and size for it and is saved
            // under cache/version, so finished files are on record before the batch ends.
            dataMgr.localUpdatedVerList.UpdateFile(strFile, vmd5, vSize);
            byte[] data = System.Text.Encoding.Default.GetBytes(dataMgr.localUpdatedVerList.GetFile());
            downLoader.CreateFile(GameUtils.strPersistentDir + "cache/version/ResourceListInfo.xml", data);

            // Listed plugins and gamelauncher.unity3d both mark the game as needing a reload.
            if (IsNeedRestartGame(strFile))
            {
                Debug.Log("<ResUpdate> file need reload: " + strFile);
                dataMgr.bIsNeedReload = true;
            }

            if (strFile.Contains("gamelauncher.unity3d"))
            {
                dataMgr.bIsNeedReload = true;
            }
        }

        private void OnDownloadError(string strFile)
        {
            // Only the ResFile error kind is broadcast; the file name is not passed on.
            Global.Messenger.Broadcast(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, eDownLoadError.ResFile);
        }

        private void OnFileDownloadRetry()
        {
            // Restarts the downloader's current URL.
            downLoader.RestartCurUrl();
        }

        public bool IsNeedRestartGame(string strFile)
        {
            for (int i = 0; i < needReloadPlugins.Length; i++)
            {
                // This is a substring match, so a path such as "dll/framework.dll.unity3d"
                // matches, and "framework.dll.unity3d" also matches inside
                // "gframework.dll.unity3d".
                if (strFile.IndexOf(needReloadPlugins[i]) > -1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
