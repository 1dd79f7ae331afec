/*
 * Loads the local resource list text, preferring an updated copy under the persistent folder over
 * the bundled one, and passes it to UpdateDataManager's local version list.
 */
using System.IO;
using GFramework;

namespace ResUpdate
{
    class DownloadHelper
    {
        // 本地资源列表：更新过的version/ResourceListInfo.xml，否则用包内的
        public static void InitLocalUpdateResourceList()
        {
            string path = GameUtils.strPersistentDir + "version/ResourceListInfo.xml";
            string strText;
            if (File.Exists(path))
                strText = GameUtils.ReadStreamFile(path);
            else
                strText = GameUtils.ReadResourceText("ResourceListInfo");

            UpdateDataManager.Instance.localUpdatedVerList.InitResourceInfoListFile(strText);
        }
    }
}
