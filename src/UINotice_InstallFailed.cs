/*
 * Offers to retry a failed package install. Show sets localized text, the first button quits the
 * application, and the second broadcasts the package download start message and then hides the
 * box.
 */
using UnityEngine;
using GFramework;
using UnityEngine.UI;
using System;

namespace ResUpdate
{
    internal class UINotice_InstallFailed : UIBaseNotice
    {
        public UINotice_InstallFailed(Transform obj) : base(obj)
        {
            if (GetObject(obj))
            {
                SetButton(GetButtonText());
                btn_1.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnChoiceExit);
                btn_2.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnChoiceInstall);
            }
        }
        public override void Show(object[] args = null)
        {
            base.Show(args);
            string strContent = string.Empty;
            // Only zh-Hant, zh-Hans and en have text here, so any other language sets empty
            // content.
            if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                strContent = "安裝失敗，是否重新安裝？";
            else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                strContent = "安装失败，是否重新安装？";
            else if (UpdateConfig.GameLanguage.Equals("en"))
                strContent = "Installation failed.Do you want to reinstall？";

            SetContent(strContent);
        }

        public override string[] GetButtonText()
        {
            string btnTxt1 = string.Empty;
            string btnTxt2 = string.Empty;

            // The same three languages are matched and others leave both labels empty. Index 0
            // labels the quit button and index 1 the reinstall button.
            switch (UpdateConfig.GameLanguage)
            {
                case "zh-Hant":
                    btnTxt1 = "取消";
                    btnTxt2 = "確定";
                    break;
                case "zh-Hans":
                    btnTxt1 = "取消";
                    btnTxt2 = "确定";
                    break;
                case "en":
                    btnTxt1 = "Cancel";
                    btnTxt2 = "OK";
                    break;
            }


            return new string[] { btnTxt1, btnTxt2 };
        }

        /// <summary>
        /// Reinstalling restarts the package download, and hiding follows the broadcast.
        /// </summary>
        void OnChoiceInstall()
        {
            Global.Messenger.Broadcast(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_START);
            Hide();
        }

        void OnChoiceExit()
        {
            Application.Quit();
        }
    }
}
