/*
 * Static slots holding language download progress, sizes and validity for the game to read after a
 * Bridger call.
 */
namespace ResUpdate
{
    /// <summary>
    /// Bridger调用的返回值, 游戏在调用后读取
    /// </summary>
    public class ResUpdateBridge
    {
        public static float fLanguageDownloadProgress = 0f;
        public static long lLanguageDownloadRemainder = 0;
        public static long lLanguageDownloadTotalSize = 0;
        public static bool bIsNationLangValid = false;
    }
}
