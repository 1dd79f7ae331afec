/*
 * Tells the player that a new application version has to be installed from the platform. Show sets
 * a localized message, and the single OK button calls UpdateInterface.GoAppStore without hiding
 * the box. GetAndroidNotice builds another message from the server's visible app version and a
 * store name.
 */
using UnityEngine;
using GFramework;
using UnityEngine.UI;
using System;

namespace ResUpdate
{
    /// <summary>
    /// 应用更新时出现的新应用版本的App store跳转提示框
    /// </summary>
    internal class UINotice_PackUpdateJump : UIBaseNotice
    {
        public UINotice_PackUpdateJump(Transform obj) : base(obj)
        {
            if (GetObject(obj))
            {
                SetButton(GetButtonText());
                btn_1.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnChoiceOKHandler);                
            }
        }

        public override string[] GetButtonText()
        {
            string btnTxt1 = string.Empty;

            switch (UpdateConfig.GameLanguage)
            {
                case "zh-Hant":
                    btnTxt1 = "確定";
                    break;
                case "zh-Hans":
                    btnTxt1 = "确定";
                    break;
                case "en":
                    btnTxt1 = "OK";
                    break;
                case "kr":
                    btnTxt1 = "확인";
                    break;
            }

            return new string[] { btnTxt1 };
        }

        public override void Show(object[] args = null)
        {
            base.Show(args);
            // Starts as null rather than empty, so an unlisted language passes null to SetContent.
            string strContent = null;
            if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                strContent = "親愛的玩家，《西遊釋厄傳》新版本已經發佈，快去平台更新吧！有豐厚獎勵等你來領哦！";
            else if (UpdateConfig.GameLanguage.Equals("kr"))
                strContent = "새로운 버전이 업데이트 되었습니다. 새 버전을 다운하시고 더 많은 보상을 받아보세요.";
            else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                strContent = "亲爱的玩家，《西游释厄传》新版本已经发布，快去平台更新吧！有丰厚奖励等你来领哦！";
            else if (UpdateConfig.GameLanguage.Equals("en"))
                strContent = "Dear player, new version of Oriental Legend has been released. Go update on the platform and get rich rewards!";


            SetContent(strContent);
        }

        /// <summary>
        /// Returns empty when the SDK config lookup yields null. Otherwise the version is
        /// concatenated into the text and the {0} placeholder is filled with the store name. An
        /// unlisted language leaves the content empty, so formatting also gives empty.
        /// </summary>
        protected string GetAndroidNotice()
        {
            string contentMsg = "";
            string content = "";
            string storeName = "";

            string sysInfo = SDKBridge.GetGameSDKConfigPlatForm("ixvovel_sgzj2");
            if (sysInfo != null)
            {
                string verName = UpdateDataManager.Instance.serverVerList.m_strAppVisVersion;

                if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                {
                    content = "發現新版本" + verName + ",點擊\"確定\"跳轉到{0}進行更新。";
                    storeName = "應用商店";
                }
                else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                {
                    content = "发现新版本" + verName + ",点击\"确定\"跳转到{0}进行更新。";
                    storeName = "应用商店";
                }
                else if (UpdateConfig.GameLanguage.Equals("en"))
                {
                    content = "New version detected " + verName + ",Tap\"Confirm\" to skip to {0} for update.";
                    storeName = "App Gallery";
                }


                contentMsg = string.Format(content, storeName);
            }

            return contentMsg;
        }

        /// <summary>
        /// The box is not hidden, so it stays up while the store is opened.
        /// </summary>
        protected void OnChoiceOKHandler()
        {
            Debug.Log("--------------111----------");
            GoAppStore();
            return;
        }

        protected void RateToOtherApp(string webPath, string marketPkg)
        {
        }

        /// <summary>
        /// Passes null to GoAppStore, and UpdateInterface decides what that argument means.
        /// </summary>
        public void GoAppStore()
        {
            UpdateInterface.Instance.GoAppStore(null);
        }

    }
}
