/*
 * Downloads extra language packs in the background, with one Downloader per language. On Awake it
 * requests the server resource list if that list is not yet loaded. Each frame, Update pumps
 * HttpManager so that request's result is delivered, then drives every language downloader. A
 * downloader enqueues its language's files once the server list is available, either at
 * construction or on a later Update, and reports progress and remaining bytes from the sizes
 * listed there.
 */
using System.Collections.Generic;
using GFramework;
using UnityEngine;

namespace ResUpdate
{
    /// <summary>
    /// 语言包下载, 由UpdateMain.GetComponent创建, 引擎每帧驱动
    /// </summary>
    internal class LanguageDownLoadComponent : MonoBehaviour
    {
        private Dictionary<string, LauguageDownloader> m_dictDownloader = new Dictionary<string, LauguageDownloader>();
        private HttpObject m_requestResourceList = null;

        void Awake()
        {
            // Skips the request when the list was already loaded earlier in this run.
            if (!UpdateDataManager.Instance.serverVerList.isResourceListInit)
            {
                // 本次没有下载过服务器的资源列表
                m_requestResourceList = HttpManager.Instance.CreateHttpRequest(LauguageDownloader.ResUrl + "ResourceListInfo.xml?p=" + GameUtils.ClientTimeStamp);
                // Success only fills the server list; waiting downloaders notice it on their next
                // Update.
                m_requestResourceList.OnHttpSucceed = (content) => { UpdateDataManager.Instance.serverVerList.InitResourceInfoListFile(content); };
                m_requestResourceList.OnHttpError = (error) => { LSLog.Log(LSLogTag.Update, "[更新]语言包ResourceList下载失败:" + error); };
            }
        }

        // 第一次获取时开始下载该语言
        public LauguageDownloader GetDownloader(string lang)
        {
            LauguageDownloader downloader;
            if (!m_dictDownloader.TryGetValue(lang, out downloader))
            {
                // Created once per language, and later calls return the same instance, so one
                // language's files are not queued twice.
                downloader = new LauguageDownloader(lang);
                m_dictDownloader.Add(lang, downloader);
            }
            return downloader;
        }

        public bool IsNationLangValid(string lang)
        {
            return UpdateDataManager.Instance.serverVerList.IsNationLangValid(lang);
        }

        void Update()
        {
            // 更新模块结束后启动器不再调用UpdateMain.Update
            HttpManager.Instance.Update();
            foreach (LauguageDownloader downloader in m_dictDownloader.Values)
            {
                downloader.Update();
            }
        }
    }

    internal class LauguageDownloader
    {
        private string m_strLang;
        /// <summary>
        /// Reset in the constructor; its queue holds only this language's files.
        /// </summary>
        private Downloader m_downLoader = new Downloader();
        /// <summary>
        /// Keeps the language's files from being enqueued twice when the list arrives after
        /// construction.
        /// </summary>
        private bool m_bStarted = false;

        /// <summary>
        /// Sum of the listed sizes, set when the files are enqueued and 0 before that.
        /// </summary>
        public long totalSize = 0;

        public float progress
        {
            // e.g. 3 MB written of 12 MB listed gives 0.25; the value is 0 until files are
            // enqueued.
            get { return totalSize > 0 ? (float)m_downLoader.downloadedBytes / totalSize : 0f; }
        }

        public long remainderBytes
        {
            // e.g. 12 MB listed with 3 MB written leaves 9 MB.
            get { return totalSize - m_downLoader.downloadedBytes; }
        }

        private static UpdateDataManager dataMgr { get { return UpdateDataManager.Instance; } }

        public static string ResUrl
        {
            // The server's URL and app version joined with a trailing slash; file names are
            // appended to it.
            get { return dataMgr.serverVerList.m_strUrl + dataMgr.serverVerList.m_strAppVersion + "/"; }
        }

        public LauguageDownloader(string lang)
        {
            m_strLang = lang;
            m_downLoader.Initialization();
            if (dataMgr.serverVerList.isResourceListInit)
            {
                StartDownLoad();
            }
        }

        private void StartDownLoad()
        {
            m_bStarted = true;
            LSLog.Log(LSLogTag.Update, "[更新]开始下载语言包:" + m_strLang);
            foreach (VersionInfo vInfo in dataMgr.serverVerList.GetNationLangDict(m_strLang).Values)
            {
                // int.Parse throws FormatException on a non-numeric size, which stops the loop
                // with only the earlier files enqueued.
                int size = int.Parse(vInfo.strSize);
                // The file is written to its listed relative path under the persistent folder,
                // where GetResourcePath looks first.
                m_downLoader.StartDownLoad(ResUrl + vInfo.strFile,
                                           GameUtils.strPersistentDir + vInfo.strFile,
                                           GameUtils.strPersistentDir + vInfo.strFile,
                                           vInfo.strFile,
                                           size);
                totalSize += size;
            }
        }

        public void Update()
        {
            // 资源列表到了才开始下载
            if (!m_bStarted && dataMgr.serverVerList.isResourceListInit)
            {
                StartDownLoad();
            }
            // Runs every frame even before files are enqueued; with an empty queue it returns at
            // once.
            m_downLoader.UpdateDownload();
        }
    }
}
