/*
 * Mobile-network confirmation for a hot update. Show formats the pending download size from
 * UpdateDataManager into a localized prompt. The single OK button broadcasts the hot-update
 * download start message, which the update controller turns into the panel's hot-update label, and
 * then hides the box.
 */
using UnityEngine;
using GFramework;
using UnityEngine.UI;
using System;

namespace ResUpdate
{
    /// <summary>
    /// 热更新资源提示框
    /// </summary>
    internal class UINotice_HotUpdate : UIBaseNotice
    {
        public UINotice_HotUpdate(Transform obj) : base(obj)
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

            string sizeStr;
            // Sizes above 1024 KB use the MB figure and smaller ones the KB figure, each with two
            // decimals. For example, 512.5 KB gives "512.50KB", and exactly 1024 KB still shows
            // "1024.00KB".
            if (UpdateDataManager.Instance.fHotUpdateTotalKB > 1024.0f)
            {
                sizeStr = UpdateDataManager.Instance.fHotUpdateTotalMB.ToString("f2");
                sizeStr += "MB";
            }
            else
            {
                sizeStr = UpdateDataManager.Instance.fHotUpdateTotalKB.ToString("f2");
                sizeStr += "KB";
            }
            string strContent = string.Empty;
            // Any language other than the four listed leaves the content empty.
            if (UpdateConfig.GameLanguage.Equals("zh-Hant"))
                strContent = string.Format("親愛的玩家，您正在使用移動網絡，本次更新包大小為：{0} 是否繼續下載？", sizeStr );
            else if (UpdateConfig.GameLanguage.Equals("kr"))
                strContent = string.Format("데이터 사용 중입니다. {0} 패치 예정인데 계속 다운로드 하시겠습니까?", sizeStr);
            else if (UpdateConfig.GameLanguage.Equals("zh-Hans"))
                strContent = string.Format("亲爱的玩家，您正在使用移动网络，本次更新包大小为：{0} 是否继续下载？", sizeStr);
            else if (UpdateConfig.GameLanguage.Equals("en"))
                strContent = string.Format("Dear player, you are using mobile data. The update package is {0}. Continue to download?", sizeStr);

            SetContent(strContent);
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

        protected void OnChoiceOKHandler()
        {
            // The download starts only through this broadcast, and the box keeps no record of the
            // choice.
            Global.Messenger.Broadcast( DgMsgID.DgMsg_HOTUPDATE_DOWNLOAD_START );
            Hide();
        }

    }
}
