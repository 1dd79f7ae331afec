/*
 * Full-package update sub-state. On entry it requests the platform download list and creates the
 * downloader. Whatever the request outcome, it broadcasts the package-update notice, but only a
 * successful parse sets the download URL and size. The download begins on the
 * package-download-start message, and its callback only sets flags. OnUpdate consumes those flags
 * each tick: success marks the package as installing, failure broadcasts a download error, and
 * otherwise the current progress is broadcast.
 */
using GFramework;

namespace ResUpdate
{
    class UpdateState_PackageUpdate : UpdateState
    {
        /// <summary>
        /// Created in OnStateBegin, so a start message that arrives earlier makes
        /// StartDownLoadPackage do nothing.
        /// </summary>
        private HttpDownloader m_downLoadPackage;

        private HttpObject m_requestPlatFormDownloadList;

        /// <summary>
        /// Set when a download starts and cleared when OnUpdate sees it finish successfully; a
        /// failed download leaves it true.
        /// </summary>
        public bool _IsLoadingPackage = false;

        //是否整包下载结束
        private bool IsLoadingPackageFinish = false;

        //整包安装失败
        private bool installingPackageFailed = false;


        public UpdateState_PackageUpdate(int stateid, State parent) : base(stateid, parent)
        {

        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
            // Removed in OnStateEnd by passing a new Callback over the same method, which compares
            // equal to the registered delegate.
            Global.Messenger.AddListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_START, new Callback(StartDownLoadPackage));
        }

        protected override void OnStateBegin(params object[] parameter)
        {
            base.OnStateBegin(parameter);
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]进入整包更新状态");

            //下载PlatformDownloadList.xml
            DownLoadPlatformDownloadList();

            m_downLoadPackage = new HttpDownloader();
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]离开整包更新状态");

            Global.Messenger.RemoveListener(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_START, new Callback(StartDownLoadPackage));
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            UpdateDownloadPackage();
        }

        // 下载PlatformDownloadList.xml
        public void DownLoadPlatformDownloadList()
        {
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]下载PlatformDownloadList.xml");
            // The handlers are attached right after creation. All three outcomes broadcast the
            // same notice, so the flow moves on even when the list is unavailable and the URL
            // stays unset.
            m_requestPlatFormDownloadList = HttpManager.Instance.CreateHttpRequest(dataMgr.platformDownloadListAddr);
            m_requestPlatFormDownloadList.OnHttpSucceed = OnPlatFormDownloadListHttpSucceed;
            m_requestPlatFormDownloadList.OnHttpError = OnPlatFormDownloadListHttpError;
            m_requestPlatFormDownloadList.OnHttpTimeOut = OnPlatFormDownloadListHttpTimeOut;
        }

        private void OnPlatFormDownloadListHttpSucceed(string content)
        {
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]PlatformDownloadList.xml下载成功");
            BuryPointManager.Instance().Step("Update_downList_Succeed");
            platformDownloadList.InitFile(content);
            // InitFile must run first because InitPlatformConfigData reads the parsed list.
            InitPlatformConfigData();
            Global.Messenger.Broadcast(DgMsgID.DgMsg_NOTICE_PACKAGEUPDATE);
        }

        private void OnPlatFormDownloadListHttpError(string error)
        {
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]PlatformDownloadList.xml下载失败");
            BuryPointManager.Instance().Step("Update_downList_Error");
            Global.Messenger.Broadcast(DgMsgID.DgMsg_NOTICE_PACKAGEUPDATE);
        }

        private void OnPlatFormDownloadListHttpTimeOut(object obj)
        {
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]PlatformDownloadList.xml下载超时");
            Global.Messenger.Broadcast(DgMsgID.DgMsg_NOTICE_PACKAGEUPDATE);
        }

        // 初始化下载配置
        private void InitPlatformConfigData()
        {
            string platform = SDKBridge.GetGameSDKConfigPlatForm("enjoymi");
            if (!string.IsNullOrEmpty(platform))
            {
                PlatformConfigData config = GetPlatformDownloadUrl(platform);
                if (config != null)
                {
                    dataMgr.strPlatformDownloadUrl = config.url;
                    // Size is divided by 1048576 (1024 × 1024), so a size of 52428800 is stored as
                    // 50.
                    dataMgr.nPackageSize = config.size / 1048576;
                }
            }
        }

        // 获取下载配置
        public PlatformConfigData GetPlatformDownloadUrl(string platform)
        {
            return platformDownloadList.GetPlatformDownloadUrl(platform);
        }

        #region 整包下载
        public void StartDownLoadPackage()
        {
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]开始下载整包");
            if (m_downLoadPackage != null)
            {
                _IsLoadingPackage = true;
                m_downLoadPackage.Download(dataMgr.strPlatformDownloadUrl, UpdateConfig.downloadPackagePath, DownLoadPackageFinish);
                BuryPointManager.Instance().Step("Update_DownLoadPackage");
            }
        }

        /// <summary>
        /// Only records the outcome; the matching messages are sent by UpdateDownloadPackage on a
        /// later update. On success, the first and second caches are cleared through UpdateMain's
        /// handlers before the finish flag is set.
        /// </summary>
        private void DownLoadPackageFinish(int result)
        {
            if (result == (int)HttpDownloadResult.OK)
            {
                LSLog.Log(LSLogTag.LAUNCHER, "[更新]整包下载完成");
                LSLog.Log(LSLogTag.LAUNCHER, "DownLoadPackageFinishPath: " + UpdateConfig.downloadPackagePath);
                Global.Messenger.Broadcast(DgMsgID.DgMsg_CLEAN_FIRST_CACHE);
                Global.Messenger.Broadcast(DgMsgID.DgMsg_CLEAN_SECOND_CACHE);
                IsLoadingPackageFinish = true;

                BuryPointManager.Instance().Step("Update_DownPackage_Succeed");
            }
            else
            {
                installingPackageFailed = true;
                BuryPointManager.Instance().Step("Update_DownPackage_Error");
            }

        }

        /// <summary>
        /// Success is checked before failure, and each flag is reset once handled, so each outcome
        /// acts once. While neither flag is set, progress is broadcast every tick, including before
        /// any download has started.
        /// </summary>
        private void UpdateDownloadPackage()
        {
            if (IsLoadingPackageFinish)
            {
                _IsLoadingPackage = false;
                IsLoadingPackageFinish = false;
                // UpdateMain.OnApplicationPause reads this flag when the app resumes.
                dataMgr.IsInstallingPackage = true;
            }
            else if (installingPackageFailed)
            {
                installingPackageFailed = false;
                Global.Messenger.Broadcast(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, eDownLoadError.PackageFile);
            }
            else
            {
                if (m_downLoadPackage != null)
                    Global.Messenger.Broadcast(DgMsgID.DgMsg_PACKUPDATE_DOWNLOADING, m_downLoadPackage.progress);
            }
        }
        #endregion

        /// <summary>
        /// Shared PlatformDownloadListData instance, filled by OnPlatFormDownloadListHttpSucceed.
        /// </summary>
        PlatformDownloadListData platformDownloadList
        {
            get
            {
                return PlatformDownloadListData.Instance;
            }
        }
    }
}
