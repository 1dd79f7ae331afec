/*
 * Tells the player that a restart is needed after the update. Show fills in localized text, and
 * the single OK button quits the application.
 */
using UnityEngine;
using GFramework;
using UnityEngine.UI;
using System;

namespace ResUpdate
{
    /// <summary>
    /// 需要重启游戏提示框
    /// </summary>
    internal class UINotice_ReLoad : UIBaseNotice
    {
        public UINotice_ReLoad(Transform obj) : base(obj)
        {
            if (GetObject(obj))
            {
                SetButton(GetButtonText());
                btn_1.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnChoiceOKHandler);                
            }
        }

        public override void Show(object[] args = null)
        {
            base.Show(args);
            string strContent = string.Empty;
            // Any language other than the four listed leaves the content empty.
            if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                strContent = "親愛的玩家，本次更新需要重啟遊戲，點擊確定可自動重啟哦！";
            else if (UpdateConfig.GameLanguage.Equals("kr"))
                strContent = "게임을 재실행 해야 업데이트 내용이 적용됩니다. 확인을 누르시면 자동으로 재실행 됩니다.";
            else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                strContent = "亲爱的玩家，本次更新需要重启游戏，点击确定可自动重启哦！";
            else if (UpdateConfig.GameLanguage.Equals("en"))
                strContent = "Dear player, to update you need to re-enter the game. Tap to re-enter automatically!";

            SetContent(strContent);
        }

        public override string[] GetButtonText()
        {
            string btnTxt1 = string.Empty;

            // An unlisted language leaves the button label empty.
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

        /// <summary>
        /// Quit runs before Hide. In the Unity Editor Application.Quit is ignored, so there the box
        /// is only hidden.
        /// </summary>
        protected void OnChoiceOKHandler()
        {
            Application.Quit();
            Hide();
        }
    }
}
