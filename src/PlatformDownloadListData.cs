/*
 * Parses a platform download list into a table of per-platform URL and byte size. The table is
 * kept in a lazily created single instance and queried by platform name.
 */
using System.Collections.Generic;
using System.Xml;

namespace ResUpdate
{
    internal class PlatformConfigData
    {
        public string url;
        public int size;    //字节
    }

    /// <summary>
    /// PlatformDownloadList.xml: &lt;app&gt;&lt;Platform name="" url="" size=""/&gt;&lt;/app&gt;
    /// </summary>
    internal class PlatformDownloadListData
    {
        private Dictionary<string, PlatformConfigData> m_dictPlatform = new Dictionary<string, PlatformConfigData>();

        private static PlatformDownloadListData instance;
        public static PlatformDownloadListData Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlatformDownloadListData();
                return instance;
            }
        }

        public void InitFile(string strXmlData)
        {
            // Each call replaces the whole table.
            m_dictPlatform.Clear();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(strXmlData);
            // Matches Platform elements directly under the root app element; other elements are
            // ignored.
            foreach (XmlNode node in doc.SelectNodes("app/Platform"))
            {
                XmlElement element = node as XmlElement;
                int size;
                // A missing or non-numeric size leaves 0.
                int.TryParse(element.GetAttribute("size"), out size);
                // A repeated name keeps the last entry.
                m_dictPlatform[element.GetAttribute("name")] = new PlatformConfigData { url = element.GetAttribute("url"), size = size };
            }
        }

        public PlatformConfigData GetPlatformDownloadUrl(string platform)
        {
            PlatformConfigData data;
            // Returns null for an unknown platform.
            m_dictPlatform.TryGetValue(platform, out data);
            return data;
        }
    }
}
