/*
 * No-network notice whose single button quits the application. The constructor labels and wires
 * that button, and Show fills in a localized message.
 */
using UnityEngine;
using GFramework;
using UnityEngine.UI;
using System;

namespace ResUpdate
{
    /// <summary>
    /// 没有网络的提示框
    /// </summary>
    internal class UINotice_NoNet : UIBaseNotice
    {
        public UINotice_NoNet(Transform obj) : base(obj)
        {
            if (GetObject(obj))
            {
                SetButton(GetButtonText());
                btn_1.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnChoiceExitHandler);
            }
        }

        public override void Show(object[] args = null)
        {
            base.Show(args);
            string strContent = string.Empty;
            // Four languages are matched, and any other leaves the content empty.
            if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                strContent = "親愛的玩家，您現在無法連接到網絡，麻煩您保持網絡通暢後重新登陸";
            else if (UpdateConfig.GameLanguage.Equals("kr"))
                strContent = "네트워크가 원활하지 않습니다. 네트워크 상태 확인 후 다시 접속하세요.";
            else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                strContent = "亲爱的玩家，您现在无法连接到网络，麻烦您保持网络通畅后重新登陆";
            else if (UpdateConfig.GameLanguage.Equals("en"))
                strContent = "Dear player, network is not available. Please make sure the network is smooth and log in again";

            SetContent(strContent);
        }

        public override string[] GetButtonText()
        {
            string btnTxt1 = string.Empty;

            // zh-Hant and zh-Hans share the same label, and an unlisted language leaves it empty.
            switch (UpdateConfig.GameLanguage)
            {
                case "zh-Hant":
                    btnTxt1 = "退出";
                    break;
                case "zh-Hans":
                    btnTxt1 = "退出";
                    break;
                case "en":
                    btnTxt1 = "Quit";
                    break;
                case "kr":
                    btnTxt1 = "종료";
                    break;
            }

            return new string[] { btnTxt1 };
        }

        /// <summary>
        /// Virtual, so a subclass may override it. The box is not hidden before quitting.
        /// </summary>
        protected virtual void OnChoiceExitHandler()
        {
            Application.Quit();
        }

    }
}
