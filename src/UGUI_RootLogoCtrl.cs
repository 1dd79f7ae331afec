/*
 * Wraps UGUI_RootLogo: constructing this class finds the logo and starts its fade sequence at
 * once, and Update and OnDestroy pass through to the view whenever it exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ResUpdate
{
    /// <summary>
    /// uGUI 启动器Logo控制类
    /// </summary>
    public class UGUI_RootLogoCtrl 
    {
        private UGUI_RootLogo viewer;

        public UGUI_RootLogoCtrl() 
        {
            viewer = new UGUI_RootLogo();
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
