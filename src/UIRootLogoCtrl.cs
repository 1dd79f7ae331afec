/*
 * Owns a UIRootLogo: the constructor creates it and starts its sequence at once, and Update and
 * OnDestroy pass through to it while it exists.
 */
using UnityEngine;

namespace ResUpdate
{
    /// <summary>
    /// 启动器Logo控制类
    /// </summary>
    class UIRootLogoCtrl
    {
        private UIRootLogo viewer;

        public UIRootLogoCtrl()
        {
            viewer = new UIRootLogo();
            viewer.InitUI();
        }

        public void Update()
        {
            if (viewer != null)
                viewer.Update();
        }

        public void OnDestroy()
        {
            if (viewer != null)
                viewer.OnDestroy();
        }
    }
}
