/*
 * Asks whether to download a new application package. Show reads a version and a size in MB from
 * its arguments and formats a localized prompt. The update button broadcasts the package download
 * start message, and the other button records a step, hides the box and quits.
 */
using UnityEngine;
using GFramework;
using UnityEngine.UI;
using System;

namespace ResUpdate
{
    /// <summary>
    /// 更新应用程序提示框
    /// </summary>
    internal class UINotice_PackUpdate : UIBaseNotice
    {
        public UINotice_PackUpdate(Transform obj) : base(obj)
        {
            if (GetObject(obj))
            {
                SetButton(GetButtonText());
                btn_1.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnWaitNextTimeHandler);
                btn_2.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnDownloadOKHandler);
            }
        }

        public override void Show(object[] args = null)
        {
            base.Show(args);

            // Non-null args must hold at least two elements: args[0] is the version and args[1] is
            // parsed as an int size. For example, {"1.2.0", 150} gives "1.2.0（150MB）" in the
            // prompt. A non-integer size such as "150.5" fails the parse, and the content is left
            // as it was.
            if (args != null)
            {
                string strVersion = args[0].ToString();
                if (int.TryParse(args[1].ToString(), out int nSize))
                {
                    SetText(strVersion, nSize);
                }
            }
        }

        void SetText(string strVersion, int nSize)
        {
            string strContent = string.Empty;
            // An unlisted language gives empty content.
            if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                strContent = string.Format("發現新版本 {0}（{1}MB），立即下載更新安裝包？", strVersion, nSize);
            else if (UpdateConfig.GameLanguage.Equals("kr"))
                strContent = string.Format("{0}（{1}MB）의 새로운 버전이 업데이트 되었습니다. 지금 다운로드, 패치하시겠습니까?", strVersion, nSize);
            else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                strContent = string.Format("发现新版本 {0}（{1}MB），立即下载更新安装包？", strVersion, nSize);
            else if (UpdateConfig.GameLanguage.Equals("en"))
                strContent = string.Format("New version detected {0}（{1}MB），Download the updated installation package now？", strVersion, nSize);

            SetContent(strContent);
        }

        public override string[] GetButtonText()
        {
            string btnTxt1 = string.Empty;
            string btnTxt2 = string.Empty;

            switch (UpdateConfig.GameLanguage)
            {
                case "zh-Hant":
                    btnTxt1 = "下次吧";
                    btnTxt2 = "立即更新";
                    break;
                case "zh-Hans":
                    btnTxt1 = "下次吧";
                    btnTxt2 = "立即更新";
                    break;
                case "en":
                    btnTxt1 = "Not now";
                    btnTxt2 = "Update";
                    break;
                case "kr":
                    btnTxt1 = "다음에";
                    btnTxt2 = "업데이트";
                    break;
            }

            return new string[] { btnTxt1, btnTxt2 };
        }

        void OnDownloadOKHandler()
        {
            Global.Messenger.Broadcast(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_START);
            Hide();
        }

        void OnWaitNextTimeHandler()
        {
            // Declining ends the session: the step is recorded, the box is hidden and the
            // application quits.
            BuryPointManager.Instance().Step("Update_PackageUptExit");
            Hide();
            Application.Quit();
        }
    }
}
