using GFramework;
using UnityEngine;

namespace ResUpdate
{
    public class UpdateInterface
    {
        static UpdateInterface instance;
        public static UpdateInterface Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new UpdateInterface();
                }
                return instance;
            }
        }
        
        public void Register()
        {
            Bridger.RegisterCall("GoAppStore", GoAppStore);
            Bridger.RegisterCall("GetLanguageDownloadProgress", GetLanguageDownloadProgress);
            Bridger.RegisterCall("GetLanguageDownloadRemainder", GetLanguageDownloadRemainder);
            Bridger.RegisterCall("GetLanguageDownloadTotalSize", GetLanguageDownloadTotalSize);
            Bridger.RegisterCall("IsNationLangValid", IsNationLangValid);
        }

        public string GetLocalShowVersion()
        {
            return UpdateDataManager.Instance.localShowVersion;
        }
        public string GetLocalVersion()
        {
            return UpdateDataManager.Instance.localVersion;
        }
        public string GetPackShowVersion()
        {
            return UpdateDataManager.Instance.localAppShowVersion;
        }
        public string GetPackVersion()
        {
            return UpdateDataManager.Instance.localAppVersion;
        }
        public string GetRemoteVisVersion()
        {
            return UpdateDataManager.Instance.remoteVisVersion;
        }
        public void GoAppStore(object arg)
        {
            
            if (string.IsNullOrEmpty(UpdateDataManager.Instance.strPlatformDownloadUrl)) return;
#if !ENABLE_UMENG_ANALYTICS_SDK && UNITY_ANDROID && !ENABLE_YSDK &&!ENABLE_MSDK_OVERSEA
            AndroidJavaClass jo = new AndroidJavaClass("com.yodo1.downloader.Downloader");
            jo.CallStatic("openAppStore", UpdateDataManager.Instance.strPlatformDownloadUrl);
#else       
            Application.OpenURL(UpdateDataManager.Instance.strPlatformDownloadUrl);
#endif
        }

        public void GetLanguageDownloadProgress(object arg)
        {
            LauguageDownloader downloader = UpdateMain.GetComponent<LanguageDownLoadComponent>().GetDownloader(arg.ToString());
            ResUpdateBridge.fLanguageDownloadProgress = downloader.progress;
        }
        public void GetLanguageDownloadRemainder(object arg)
        {
            LauguageDownloader downloader = UpdateMain.GetComponent<LanguageDownLoadComponent>().GetDownloader(arg.ToString());
            ResUpdateBridge.lLanguageDownloadRemainder = downloader.remainderBytes;
        }
        public void GetLanguageDownloadTotalSize(object arg)
        {
            LauguageDownloader downloader = UpdateMain.GetComponent<LanguageDownLoadComponent>().GetDownloader(arg.ToString());
            ResUpdateBridge.lLanguageDownloadTotalSize = downloader.totalSize;
        }
        public void IsNationLangValid(object arg)
        {
            ResUpdateBridge.bIsNationLangValid = UpdateMain.GetComponent<LanguageDownLoadComponent>().IsNationLangValid(arg.ToString());
        }
    }
}
