/*
 * Keeps one shared set of update data, created the first time Instance is read. It holds three
 * version lists (bundled with the app, last updated, and from the server), version strings derived
 * from them, two server addresses built from config or the updated list's url, and download sizes,
 * progress and flags. The three list properties start null, so they must be assigned before any
 * code calls into them.
 */
using GFramework;
using UnityEngine;

namespace ResUpdate
{
	internal class UpdateDataManager
	{

		public bool bIsNeedReload = false;
		public bool bIsLauncherFinish = false;

		public string strPlatformDownloadUrl = null;			//需要下载安装的平台包地址
		public int nPackageSize = 0;								//需要下载安装的包大小

		public VersionlistData localAppVerList { get; set; }   //app自带的版本资源列表
        public VersionlistData localUpdatedVerList { get; set; }   //更新过的app资源列表
		public VersionlistData serverVerList { get; set; }  //服务器的版本资源列表

		/// <summary>
		/// Returns the updated list's m_strAppVersion when it has no dev version, otherwise its
		/// shipping version; with no updated list it returns an empty string.
		/// </summary>
		public string localShowVersion
		{
			get {
                if (localUpdatedVerList != null)
                {
                    if (string.IsNullOrEmpty(localUpdatedVerList.m_dev_strAppVersion))
                    {
                        return localUpdatedVerList.m_strAppVersion;
                    }
                    else
                    {
                        return localUpdatedVerList.m_shipping_strAppVersion;
                    }
                }
				else return string.Empty; 
			}
		}
		public string localVersion
		{
			get { if (localUpdatedVerList != null) return localUpdatedVerList.m_strAppVersion; else return string.Empty; }
		}

        public string localAppShowVersion
		{
			get {
				if (localAppVerList != null)
				{
					if (string.IsNullOrEmpty(localAppVerList.m_dev_strAppVersion))
					{
						return localAppVerList.m_strAppVersion;
					}
					else
					{
						return localAppVerList.m_shipping_strAppVersion;
					}
				}
				else return string.Empty;
			}
		}


		public string localAppVersion
		{
			get 
			{
				if (localAppVerList != null) return localAppVerList.m_strAppVersion; 
				else return string.Empty;
			}
		}
		
		public string remoteVisVersion
		{
			get { if (serverVerList != null) return serverVerList.m_strAppVisVersion; else return string.Empty; }
        }

        /// <summary>
        /// The base is the configured check path when set, otherwise the updated list's url
        /// attribute; the client timestamp is added as query parameter p. With no configured path,
        /// localUpdatedVerList must be non-null.
        /// </summary>
        public string versionDownloadAddr
        {
            get { return string.Format("{0}version.xml?p={1}", string.IsNullOrEmpty(UpdateConfig.strGameSDKConfigUpdateCheckPath) ? localUpdatedVerList.m_strUrl : UpdateConfig.strGameSDKConfigUpdateCheckPath, GameUtils.ClientTimeStamp); }
		}

        /// <summary>
        /// 平台下载列表地址
        /// </summary>
		public string platformDownloadListAddr
		{
			get { return string.Format("{0}PlatformDownloadList.xml?p={1}", string.IsNullOrEmpty(UpdateConfig.strGameSDKConfigUpdateCheckPath) ? localUpdatedVerList.m_strUrl : UpdateConfig.strGameSDKConfigUpdateCheckPath, GameUtils.ClientTimeStamp); }
		}

        public float fHotUpdateTotalKB = 0;
        /// <summary>
        /// Example: fHotUpdateTotalKB = 3072 gives 3 MB.
        /// </summary>
        public float fHotUpdateTotalMB
		{ get { return fHotUpdateTotalKB / 1024; } }

		public float packageDownLoadProgress = 0;

		public bool IsInstallingPackage = false;

		public string strForcePackUpdateVersion;	//需要强制更安装包的版本

		#region 单例
		private static UpdateDataManager instance;

		/// <summary>
		/// The instance is created on first access and then reused by every later caller.
		/// </summary>
		public static UpdateDataManager Instance
		{
			get
			{
				if (instance == null)
					instance = new UpdateDataManager();
				return instance;
            }
        }
        #endregion
    }
}
