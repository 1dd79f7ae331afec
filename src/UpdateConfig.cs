/*
 * Holds the launcher's update settings as static fields shared by the update code. It sets
 * defaults for nation, language and fullscreen adaptation, and the dictionary and lists start
 * empty. CONFIG_TEST writes each of these settings to the update log so they can be checked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ResUpdate
{
    /// <summary>
    /// 热更新配置参数
    /// </summary>
    public class UpdateConfig
    {
        // ---------------热更系统参数---------------
        // 游戏国家
        public static eNation GameNation = eNation.CN;

        // 国家简写
        public static string GameLanguage = "zh-Hans";

        // 界面分辨率 是否狭长屏自适应
        public static bool bIsFullScreenAdapt = true;       

        // 启动器参数字典
        public static Dictionary<string, string> dictParams = new Dictionary<string, string>();

        //gamesdkconfig.xml中VersionUrl
        public static string strGameSDKConfigUpdateCheckPath = null;

        public static void SET_DEBUG() //发版时赋值宏
        {
        }

        // 游戏下载地址
        public static string downloadPackagePath = Application.persistentDataPath + "/download";

        // 安装语言列表
        public static List<string> lstInstallLanguages = new List<string>();

        // 音频语言列表
        public static List<string> lstInstallAudios = new List<string>();

        //测试用
        public static void CONFIG_TEST()
        {
            // Each setting is logged under the Update tag with an "[UpdateConfig]" prefix.
            // Dictionary entries are written as key:value in the dictionary's enumeration order
            // and list items with their index, so empty collections add no lines.
            LSLog.Log(LSLogTag.Update, "------------------[UpdateConfig]-------------------");
            LSLog.Log(LSLogTag.Update, "[UpdateConfig]GameNation:" + GameNation.ToString());
            LSLog.Log(LSLogTag.Update, "[UpdateConfig]GameLanguage:" + GameLanguage);
            LSLog.Log(LSLogTag.Update, "[UpdateConfig]bIsFullScreenAdapt:" + bIsFullScreenAdapt.ToString());
            foreach (var item in dictParams)
            {
                LSLog.Log(LSLogTag.Update, string.Format("[UpdateConfig]dictParams->{0}:{1}", item.Key, item.Value));
            }
            // A null path is logged as an empty suffix, because string concatenation treats null
            // as an empty string.
            LSLog.Log(LSLogTag.Update, "[UpdateConfig]strGameSDKConfigUpdateCheckPath:" + strGameSDKConfigUpdateCheckPath);
            LSLog.Log(LSLogTag.Update, "[UpdateConfig]downloadPackagePath:" + downloadPackagePath);

            for (int i = 0; i < lstInstallLanguages.Count; i++)
            {
                LSLog.Log(LSLogTag.Update, string.Format("[UpdateConfig]lstInstallLanguages[{0}]:{1}", i, lstInstallLanguages[i]));
            }

            for (int i = 0; i < lstInstallAudios.Count; i++)
            {
                LSLog.Log(LSLogTag.Update, string.Format("[UpdateConfig]lstInstallAudios[{0}]:{1}", i, lstInstallAudios[i]));
            }
            LSLog.Log(LSLogTag.Update, "[UpdateConfig]downloadPackagePath:" + downloadPackagePath);
            LSLog.Log(LSLogTag.Update, "-----------------------------------------------------");
        }
    }
}
