/*
 * Base notice box with exit and confirm choices. The constructor binds the buttons of the found
 * object, Show runs the base display and then a ShowNotice hook that subclasses can fill, and the
 * handlers either hide the box or quit the application.
 */
using UnityEngine;
using GFramework;
using UnityEngine.UI;

namespace ResUpdate
{
    /// <summary>
    /// 下载资源时出现错误提示框
    /// </summary>
    internal class UINotice_DownloadChoice : UIBaseNotice
    {
        protected UILabel labNoticeDes;

        protected GameObject objBtnExit;
        protected GameObject objBtnQueding;
        protected GameObject objBtnTuichu;
        protected GameObject objBtnJixu;
        
        protected NoticeType m_noticeType;

        public UINotice_DownloadChoice(Transform obj):base(obj)
        {
            // Buttons are wired only when GetObject succeeds. If a named child is missing,
            // transform.Find returns null and the .gameObject access throws.
            if(GetObject(obj))
            {
                UIEventListener.Get(transform.Find("exitBtn").gameObject).onClick = this.OnChoiceExitHandler;
                // The exitBtn and tuichu children both quit the application through the same
                // handler.
                UIEventListener.Get(transform.Find("tuichu").gameObject).onClick = this.OnChoiceExitHandler;
                UIEventListener.Get(transform.Find("queding").gameObject).onClick = this.OnChoiceOKHandler;
            }
        }

        public override void Show(object[] args = null)
        {
            base.Show(args);
            ShowNotice();
        }

        /// <summary>
        /// Empty hook that runs after the base Show, so a subclass can set its text here.
        /// </summary>
        public virtual void ShowNotice()
        {
        }

        protected virtual void SetChoiceBtnType(bool bSingle)
        {
            objBtnExit.SetActive(false);
            objBtnQueding.SetActive(true);
        }
        protected virtual void OnChoiceOKHandler(GameObject param)
        {
            Hide();
            return;
        }
        protected virtual void OnChoiceExitHandler(GameObject param)
        {
            Application.Quit();
            return;
        }
    }
}
