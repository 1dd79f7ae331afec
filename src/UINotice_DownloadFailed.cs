/*
 * Shows a localized download-failure message and routes the player's choice. Exit quits the
 * application, and retry broadcasts a retry message chosen by the stored error type and then hides
 * the box. UpdataGameDownloadError must be called to set both the error type and the text; until
 * then the type stays ResFile, so a retry broadcasts the hot-update file retry. Both buttons also
 * record a step through BuryPointManager.
 */
using UnityEngine;
using GFramework;
using UnityEngine.UI;
using System;

namespace ResUpdate
{
    /// <summary>
    /// 下载资源失败时出现的提示框
    /// </summary>
    internal class UINotice_DownloadFailed : UIBaseNotice
    {
        /// <summary>
        /// Defaults to ResFile, which decides both the text and the retry broadcast if no error has
        /// been set yet.
        /// </summary>
        private eDownLoadError m_eDownloadErrorType = eDownLoadError.ResFile;

        public UINotice_DownloadFailed(Transform obj):base(obj)
        {
            if( GetObject(obj) )
            {
                // Texts are applied in array order, so index 0 labels btn_1, the exit button, and
                // index 1 labels btn_2, the retry button.
                SetButton(GetButtonText());
                btn_1.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnExitHandler);
                btn_2.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnRetryHandler);
            }
        }

        public override string[] GetButtonText()
        {
            string btnTxt1 = string.Empty;
            string btnTxt2 = string.Empty;

            // Any language other than the four listed leaves both texts empty.
            switch (UpdateConfig.GameLanguage)
            {
                case "zh-Hant":
                    btnTxt1 = "退出";
                    btnTxt2 = "重試";
                    break;
                case "zh-Hans":
                    btnTxt1 = "退出";
                    btnTxt2 = "重试";
                    break;
                case "en":
                    btnTxt1 = "OK";
                    btnTxt2 = "Retry";
                    break;
                case "kr":
                    btnTxt1 = "종료";
                    btnTxt2 = "재시도";
                    break;
            }

            return new string[] { btnTxt1, btnTxt2 };
        }

        /// <summary>
        /// The error is stored before the text is chosen, so a later retry targets the same
        /// failure. For example, VersionFile with GameLanguage "en" selects the version-check
        /// message, and a retry then broadcasts DgMsg_DOWNLOAD_VERSION_RETRY. An unlisted language
        /// or error type sets empty content.
        /// </summary>
        public void UpdataGameDownloadError(eDownLoadError error)
        {
            //埋了一个点，下载出现问题
            BuryPointManager.Instance().Step("Update_DownLoadErrorUI");
            m_eDownloadErrorType = error;
            string strContent = string.Empty;
            if (m_eDownloadErrorType.Equals(eDownLoadError.ResFile))
            {
                if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                    strContent = "親愛的玩家，您本次更新失敗，請重試或退出檢查網路後登陸";
                else if (UpdateConfig.GameLanguage.Equals("kr"))
                    strContent = "업데이트 실패했습니다. 다시 업데이트하시거나 네트워크 상태를 확인해보세요";
                else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                    strContent = "亲爱的玩家，您本次更新失败，请重试或退出检查网络后登陆";
                else if (UpdateConfig.GameLanguage.Equals("en"))
                    strContent = "Dear player, the update has failed. Please try again after checking the network.";
            }
            else if (m_eDownloadErrorType.Equals(eDownLoadError.VersionFile))
            {
                if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                    strContent = "親愛的玩家，檢查版本更新失敗，請重試或者退出檢查網路後登陸";
                else if (UpdateConfig.GameLanguage.Equals("kr"))
                    strContent = "업데이트 실패했습니다. 다시 업데이트하시거나 네트워크 상태를 확인해보세요";
                else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                    strContent = "亲爱的玩家，检查版本更新失败，请重试或者退出检查网络后登陆";
                else if (UpdateConfig.GameLanguage.Equals("en"))
                    strContent = "Dear player, the update has failed. Please try again or log in again after checking the network.";
            }
            else if (m_eDownloadErrorType.Equals(eDownLoadError.ResListFile))
            {
                if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                    strContent = "親愛的玩家，獲取更新列表失敗，請重試或者退出檢查網絡後登陸";
                else if (UpdateConfig.GameLanguage.Equals("kr"))
                    strContent = "업데이트 실패했습니다. 다시 업데이트하시거나 네트워크 상태를 확인해보세요";
                else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                    strContent = "亲爱的玩家，获取更新列表失败，请重试或者退出检查网络后登陆";
                else if (UpdateConfig.GameLanguage.Equals("en"))
                    strContent = "Dear player, the update has failed. Please try again or log in again after checking the network";
            }
            else if (m_eDownloadErrorType.Equals(eDownLoadError.PackageFile))
            {
                // Package failures are also written to the error log before their text is chosen.
                Debug.LogError("show package file error");
                if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                    strContent = "親愛的玩家，您本次更新失敗，請重試或者退出檢查網絡後登陸";
                else if (UpdateConfig.GameLanguage.Equals("kr"))
                    strContent = "업데이트 실패했습니다. 다시 업데이트하시거나 네트워크 상태를 확인해보세요";
                else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                    strContent = "亲爱的玩家，您本次更新失败，请重试或者退出检查网络后登陆";
                else if (UpdateConfig.GameLanguage.Equals("en"))
                    strContent = "Dear player, the update has failed. Please try again or log in again after checking the network";
            }

            SetContent(strContent);
        }

        private void OnRetryHandler()
        {
            //埋一个点，玩家点击重试
            BuryPointManager.Instance().Step("Update_DownLoad_Retry");
            // Each error type maps to one retry message. PackageFile reuses the package download
            // start message rather than a dedicated retry message. An unmatched type broadcasts
            // nothing, but the box is still hidden.
            if (m_eDownloadErrorType.Equals(eDownLoadError.ResFile))
            {
                Global.Messenger.Broadcast(DgMsgID.DgMsg_HOTUPDATE_FILE_RETRY);
            }
            else if (m_eDownloadErrorType.Equals(eDownLoadError.VersionFile))
            {
                Global.Messenger.Broadcast(DgMsgID.DgMsg_DOWNLOAD_VERSION_RETRY);
            }
            else if (m_eDownloadErrorType.Equals(eDownLoadError.ResListFile))
            {
                Global.Messenger.Broadcast(DgMsgID.DgMsg_DOWNLOAD_RESOURCELIST_RETRY);
            }
            else if (m_eDownloadErrorType.Equals(eDownLoadError.PackageFile))
            {
                Debug.LogError("StartDownLoadPackage again");
                Global.Messenger.Broadcast(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_START);
            }

            // Hiding follows the broadcast in every branch.
            Hide();
        }

        private void OnExitHandler()
        {
            // The exit step is recorded before the application quits.
            BuryPointManager.Instance().Step("Update_DownLoad_Exit");
            Application.Quit();
        }
    }
}
