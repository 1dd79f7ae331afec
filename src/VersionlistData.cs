/*
 * Parses version.xml and resource-list XML into lookup tables and edits the resource list in
 * place. InitVersionFile reads the app element's version attributes, splits the chosen version
 * into five numbers for IsMyVersionHigher, and reads config flags and platform versions.
 * Initialize must run before InitResourceInfoListFile, which sends batch, catchlist, language and
 * audio elements to their own maps. m_dictXmlElementList ties file names to their XML nodes, so
 * UpdateFile and DeleteFile change the document that GetFile serializes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ResUpdate
{
	/// <summary>
	/// One resource entry, taken from a file element's file, md5 and size attributes. The parsing
	/// in this class leaves nVersion at 0.
	/// </summary>
	public struct VersionInfo
	{
		public string strFile;
		public string strSize;
		public string strMd5;
		public int nVersion;

		/// <summary>
		/// Returns empty strings instead of the nulls a default struct would have, so entries start
		/// with defined text.
		/// </summary>
		public static VersionInfo zero
		{
			get
			{
				VersionInfo vi;
				vi.strFile = "";
				vi.strSize = "";
                vi.strMd5 = "";
                vi.nVersion = 0;
                return vi;
            }
        }
    }

    /// <summary>
    /// 版本信息
    /// </summary>
    internal class VersionlistData
    {
        /// <summary>
        /// File name to entry for batch elements only; language and audio files go into the nation
        /// dictionaries.
        /// </summary>
        private Dictionary<string, VersionInfo> m_dictVersionList = null;
        /// <summary>
        /// Batch id to its file names, in the order they are listed.
        /// </summary>
        private Dictionary<string, List<string>> m_dictBatchList = null;
        /// <summary>
        /// File name to its XML node for batch, language and audio files; md5/size lookups and
        /// in-place edits go through it.
        /// </summary>
        private Dictionary<string, XmlElement> m_dictXmlElementList = null;
        /// <summary>
        /// Filled by ParseCatchList; a file name listed again keeps its first element.
        /// </summary>
        private Dictionary<string, XmlElement> m_dictxmlCatchElement = null;	//对应cache中的List
		/// <summary>
		/// Platform child name to its ver attribute; a repeated name keeps the last value, and
		/// entries remain across InitVersionFile calls.
		/// </summary>
		public Dictionary<string, string> m_dicPlatformVerInfo = new Dictionary<string, string>();
        public string m_strAppVersion = "";
        public string m_dev_strAppVersion = "";
        public string m_shipping_strAppVersion = "";
        public string m_strAppVisVersion = "";
		public string m_strUrl = null;

        public XmlDocument m_xmlResourceListDoc = null;
        public XmlDocument m_xmlVersionDoc = null;
        private XmlElement m_eleCatchlist = null;

        /// <summary>
        /// Stays true when the version file has no config element.
        /// </summary>
        public bool bMustUpdate = true;
		public bool bMiniUpdate = false;
		public string strForceUpdateVisVersion = "";
        public int nFirstVersionNum = 0;
        public int nSecondVersionNum = 0;
        public int nThridVersionNum = 0;
        public int nFourthVersionNum = 0;
        public int nCodeVersionNum = 0;

		public XmlElement m_xmlConfig = null;
        public string m_strAppCompareVersion = null;
        /// <summary>
        /// Starts as the full priorityupdate_version attribute and is then cut by
        /// ParseCompareVersionNum to the part before '('.
        /// </summary>
        public string m_strAppCompareVisVersion = null;
        public int nFirstCompareVersionNum = 0;
        public int nSecondCompareVersionNum = 0;
        public int nThridCompareVersionNum = 0;
        public int nFourthCompareVersionNum = 0;
        public int nCodeCompareVersionNum = 0;

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <returns></returns>
        public bool Initialize()
        {
            // Creates new maps on each call, so a second call discards earlier entries.
            // AddBatchItem, ParseCatchList and the nation lookups need these maps.
            m_dictVersionList = new Dictionary<string, VersionInfo>();
			m_dictBatchList = new Dictionary<string, List<string>>();
			m_dictXmlElementList = new Dictionary<string, XmlElement>();
            m_dictxmlCatchElement = new Dictionary<string, XmlElement>();
			m_nationLangVersionDict = new Dictionary<string, Dictionary<string, VersionInfo>>();
            m_nationAudioVersionDict = new Dictionary<string, Dictionary<string, VersionInfo>>();
            
			return true;
        }

        /// <summary>
        /// 新api加入：根据一个版本的XmlString初始化版本文件
        /// UpdateXmlInitFromRet
        /// </summary>
        /// <param name="strXmlData"></param>
        /// <returns></returns>
        public bool InitVersionFile(string strXmlData)
        {
            // Null or empty input returns false and leaves all fields unchanged.
            if (string.IsNullOrEmpty(strXmlData)) return false;
   
            m_xmlVersionDoc = new XmlDocument();
            // With no resolver, external DTDs and entities in the XML are not fetched.
            m_xmlVersionDoc.XmlResolver = null;
            m_xmlVersionDoc.LoadXml(strXmlData);

            // The root must be named app; otherwise false is returned, although m_xmlVersionDoc
            // has already been replaced.
            XmlNode App = m_xmlVersionDoc.SelectSingleNode("app");
			if (App != null)
			{
				XmlElement element = App as XmlElement;

				// The dev version is only assigned when present and non-empty, so a value from an
				// earlier call stays otherwise.
				if (element.HasAttribute("dev_version") && !string.IsNullOrEmpty(element.GetAttribute("dev_version")))
				{
					m_dev_strAppVersion = element.GetAttribute("dev_version");
				}
				m_shipping_strAppVersion = element.GetAttribute("version");
				m_strUrl = element.GetAttribute("url");
				if (!string.IsNullOrEmpty(m_dev_strAppVersion) && element.HasAttribute("distributeType") && element.GetAttribute("distributeType") == "Release")
				{
					m_strAppVersion = m_dev_strAppVersion;
				}
				else
				{
					m_strAppVersion = m_shipping_strAppVersion;
                }

                // The chosen string must look like a.b.c.d(n); see ParseVersionNum.
                ParseVersionNum(m_strAppVersion);
                
                // The compare numbers are set only when this attribute exists and keep their
                // previous values otherwise.
                if (element.HasAttribute("priorityupdate_version"))
                {
                    m_strAppCompareVisVersion = element.GetAttribute("priorityupdate_version");
                    ParseCompareVersionNum(m_strAppCompareVisVersion);
                }

                m_xmlConfig = App.SelectSingleNode("config") as XmlElement;
				if (m_xmlConfig != null)
				{
					// A missing attribute reads as "" and gives false; only "1" gives true.
					bMustUpdate = IntToBool(m_xmlConfig.GetAttribute("mustupdate"));
					bMiniUpdate = IntToBool(m_xmlConfig.GetAttribute("ismini"));
					if (m_xmlConfig.HasAttribute("forceupdate")) strForceUpdateVisVersion = m_xmlConfig.GetAttribute("forceupdate");
				}

				//解析pc平台文件
				var tmpNode = App.SelectSingleNode("Platform");
				if(tmpNode != null)
				{
					XmlNodeList nodeList = tmpNode.ChildNodes;
					if (nodeList != null)
					{
						for (int i = 0, count = nodeList.Count; i < count; i++)
						{
							XmlElement elementItem = nodeList[i] as XmlElement;
							string key = elementItem.GetAttribute("name");
							string value = elementItem.GetAttribute("ver");

							// The last ver wins for a name that appears twice.
							m_dicPlatformVerInfo[key] = value;
						}
					}
				}
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// 初始化资源列表！
		/// UpdateXmlInitFromRet
		/// </summary>
		/// <param name="strXmlData"></param>
		/// <returns></returns>
		public bool InitResourceInfoListFile(string strXmlData)
		{
			if (string.IsNullOrEmpty(strXmlData)) return false;

			m_xmlResourceListDoc = new XmlDocument();
			m_xmlResourceListDoc.XmlResolver = null;
			m_xmlResourceListDoc.LoadXml(strXmlData);

			XmlNode App = m_xmlResourceListDoc.SelectSingleNode("app");
			// This runs before the loop, so config children moved into the first batch are read
			// below as ordinary batch files. The config element itself has no case in the switch.
			CheckErroItemInConfig(App);

			if (App != null)
			{
				XmlNodeList nodeList = App.ChildNodes;
				for (int i = 0, count = nodeList.Count; i < count; i++)
				{
					XmlElement element = nodeList[i] as XmlElement;
					if (element != null)
					{
						// Elements with other names are ignored.
						switch (element.Name)
						{
							case "batch":
								InsertBatchList(element);
								break;
							case "catchlist":
								ParseCatchList(element);
								break;
							case "language":
								InsertNationLangList(element);
								break;
							case "audio":
								InsertNationAudioList(element);
								break;
						}

                    }
				}

			}

            // Set after any non-empty input, even when the root is not app.
            isResourceListInit = true;
			return true;
		}

		public bool IsMyVersionHigher(VersionlistData version)
		{
			if (nFirstVersionNum > version.nFirstVersionNum)
			{
				return true;
			}
			else if (nFirstVersionNum < version.nFirstVersionNum)
			{
				return false;
			}
			else
			{
				if (nSecondVersionNum > version.nSecondVersionNum)
				{
					return true;
				}
				else if (nSecondVersionNum < version.nSecondVersionNum)
				{
					return false;
				}
				else
				{
					if (nThridVersionNum > version.nThridVersionNum)
					{
						return true;
					}
					else if (nThridVersionNum < version.nThridVersionNum)
					{
						return false;
					}
					else
					{
						if (nFourthVersionNum > version.nFourthVersionNum)
						{
							return true;
						}
						else if (nFourthVersionNum < version.nFourthVersionNum)
						{
							return false;
						}
						else
						{
							if (nCodeVersionNum > version.nCodeVersionNum)
							{
								return true;
							}
							else
							{
								return false;
							}
						}
					}
				}
            }
        }


        public Dictionary<string, XmlElement> GetCatchListDict()
        {
            return m_dictxmlCatchElement;
        }

        /// <summary>
        /// An incoming file already in the catch map only gets its md5 copied. A new file gets a
        /// Bundle appended under the stored catchlist element, so ParseCatchList must have run.
        /// m_dictxmlCatchElement itself is not changed here.
        /// </summary>
        public void UpdateCatchElement(Dictionary<string, XmlElement> dictCatchList)
        {
            XmlElement elementExit = null;
            foreach (var item in dictCatchList)
            {
                if (m_dictxmlCatchElement.TryGetValue(item.Key, out elementExit))
                {
                    elementExit.SetAttribute("md5", item.Value.GetAttribute("md5"));
                }
                else
                {
                    XmlElement newElement = m_xmlResourceListDoc.CreateElement("Bundle");
                    newElement.SetAttribute("file", item.Value.GetAttribute("file"));
                    newElement.SetAttribute("md5", item.Value.GetAttribute("md5"));
                    m_eleCatchlist.AppendChild(newElement);
                }
            }
        }

        private int ParseVersionNum(string strVerNum)
        {
            Debug.LogFormat("ParseVersionNum:{0}", strVerNum);
            int nIndexStart = strVerNum.IndexOf('(');
            string strAppVisVersion = strVerNum.Substring(0, nIndexStart);
            m_strAppVisVersion = strAppVisVersion;
            string[] temp = strAppVisVersion.Split('.');
            nFirstVersionNum = int.Parse(temp[0]);
            nSecondVersionNum = int.Parse(temp[1]);
            nThridVersionNum = int.Parse(temp[2]);
            nFourthVersionNum = int.Parse(temp[3]);

            strVerNum = strVerNum.Substring(strVerNum.IndexOf('(') + 1);
            strVerNum = strVerNum.Substring(0, strVerNum.IndexOf(')'));
            nCodeVersionNum = int.Parse(strVerNum);

            return nCodeVersionNum;
        }

        /// <summary>
        /// Parses the compare fields the same way as ParseVersionNum and replaces
        /// m_strAppCompareVisVersion with the part before '('.
        /// </summary>
        private int ParseCompareVersionNum(string strVerNum)
        {
            int nIndexStart = strVerNum.IndexOf('(');
            string strAppVisVersion = strVerNum.Substring(0, nIndexStart);
            m_strAppCompareVisVersion = strAppVisVersion;
            string[] temp = strAppVisVersion.Split('.');
            nFirstCompareVersionNum = int.Parse(temp[0]);
            nSecondCompareVersionNum = int.Parse(temp[1]);
            nThridCompareVersionNum = int.Parse(temp[2]);
            nFourthCompareVersionNum = int.Parse(temp[3]);

            strVerNum = strVerNum.Substring(strVerNum.IndexOf('(') + 1);
            strVerNum = strVerNum.Substring(0, strVerNum.IndexOf(')'));
            nCodeCompareVersionNum = int.Parse(strVerNum);

            return nCodeCompareVersionNum;
        }

        /// <summary>
        /// 解析cache列表！
        /// </summary>
        /// <param name="Element"></param>
        private void ParseCatchList(XmlElement Element)
        {
            if (Element == null) return;
            // Keeping this element lets UpdateCatchElement append new entries to it.
            m_eleCatchlist = Element;

            XmlNodeList catchList = Element.ChildNodes;
            int countcatch = catchList.Count;
            for (int i = 0; i < countcatch; i++)
            {
                XmlElement subItem = catchList[i] as XmlElement;
                string fileID = subItem.GetAttribute("file");
                if (m_dictxmlCatchElement.ContainsKey(fileID))
                {
                    Debug.Log("CatchList重复的资源 fileID=" + fileID);
                }
                else
                {
                    m_dictxmlCatchElement.Add(fileID, subItem);
                }
            }
        }

        /// <summary>
        /// 解析一个batch列表！
        /// </summary>
        /// <param name="Element"></param>
        public void InsertBatchList(XmlElement Element)
        {
            string batchID = Element.GetAttribute("id");		//BatchID == 0 是基础包资源资源
            XmlNodeList nodeList = Element.ChildNodes;
            int count = nodeList.Count;
            // Only these two maps are created here when missing; AddBatchItem still needs
            // m_dictBatchList from Initialize.
            if (m_dictVersionList == null) m_dictVersionList = new Dictionary<string, VersionInfo>(count);
            if (m_dictXmlElementList == null) m_dictXmlElementList = new Dictionary<string, XmlElement>(count);
            VersionInfo item;
            for (int i = 0; i < count; i++)
            {
                XmlElement element = nodeList[i] as XmlElement;
                item = VersionInfo.zero;
                item.strFile = element.GetAttribute("file");
                item.strMd5 = element.GetAttribute("md5");
				item.strSize = element.GetAttribute("size");

                // A file already seen in any earlier batch is skipped completely, so the first
                // batch that lists it owns the entry, the node and the batch membership.
                if (m_dictVersionList.ContainsKey(item.strFile))
                {
                    Debug.Log("重复的资源！ file=" + item.strFile);
                    continue;
                }
                else
                {
                    m_dictVersionList.Add(item.strFile, item);
                    m_dictXmlElementList.Add(item.strFile, element);
                    //批次ID 和文件列表的映射
                    AddBatchItem(batchID, item.strFile);
                }
            }
        }

		/// <summary>
		/// 读国家-语言列表
		/// </summary>
		/// <param name="xmlElement"></param>
		public void InsertNationLangList(XmlElement xmlElement)
		{
			// Each child's element name is the language key, and that child's own children are the
			// file entries.
			XmlNodeList nodeList1 = xmlElement.ChildNodes; //语言列表leaf
			for (int i = 0, count = nodeList1.Count; i < count; i++)
			{
				XmlElement element1 = nodeList1[i] as XmlElement;
				if (element1 != null)
				{
					// GetNationLangDict creates an empty dictionary the first time a language name
					// appears.
					AddToNationDict(element1.ChildNodes, GetNationLangDict(element1.Name));
				}
			}
		}

		/// <summary>
		/// 读国家-语音列表
		/// </summary>
		/// <param name="xmlElement"></param>
		public void InsertNationAudioList(XmlElement xmlElement)
		{
			XmlNodeList nodeList1 = xmlElement.ChildNodes; //语言列表leaf
			for (int i = 0, count = nodeList1.Count; i < count; i++)
			{
				XmlElement element1 = nodeList1[i] as XmlElement;
				if (element1 != null)
				{
					AddToNationDict(element1.ChildNodes, GetNationAudioDict(element1.Name));
				}
			}
		}

		/// <summary>
		/// Duplicates are checked only inside the target dictionary, so one file name can also
		/// exist in the batch map or in another language.
		/// </summary>
		public void AddToNationDict(XmlNodeList nodeList, Dictionary<string, VersionInfo> dict)
		{
            int count = nodeList.Count;
            for (int i = 0; i < count; i++)
			{
				XmlElement element = nodeList[i] as XmlElement;
				if (element != null)
				{
					VersionInfo item = VersionInfo.zero;
					item.strFile = element.GetAttribute("file");
					item.strMd5 = element.GetAttribute("md5");
					item.strSize = element.GetAttribute("size");

					if (dict.ContainsKey(item.strFile))
					{
						Debug.Log("重复的资源！ file=" + item.strFile);
						continue;
					}
					else
					{
						dict.Add(item.strFile, item);
						// The shared element map keeps the first element listed under a file name.
						if (!m_dictXmlElementList.ContainsKey(item.strFile)) m_dictXmlElementList.Add(item.strFile, element);
					}
				}
			}
		}

		/// <summary>
		/// 此选项存储的语言是否有效
		/// </summary>
		/// <param name="langName"></param>
		public bool IsNationLangValid(string langName)
		{
			// Returns false for an unknown language and for one created by a lookup but never
			// filled.
			if (m_nationLangVersionDict.ContainsKey(langName) && m_nationLangVersionDict[langName].Count > 0)
			{
				return true;
			}

			return false;
		}

		public Dictionary<string, VersionInfo> GetNationLangDict(string langName)
		{
			if (!m_nationLangVersionDict.ContainsKey(langName)) m_nationLangVersionDict[langName] = new Dictionary<string, VersionInfo>();
			return m_nationLangVersionDict[langName];
		}

		public Dictionary<string, VersionInfo> GetNationAudioDict(string langName)
        {
            if (!m_nationAudioVersionDict.ContainsKey(langName)) m_nationAudioVersionDict[langName] = new Dictionary<string, VersionInfo>();
			return m_nationAudioVersionDict[langName];
		}

		private Dictionary<string, Dictionary<string, VersionInfo>> m_nationLangVersionDict;
        private Dictionary<string, Dictionary<string, VersionInfo>> m_nationAudioVersionDict;

        /// <summary>
        /// 从资源config去检查错误
        /// </summary>
        /// <param name="node"></param>
        private void CheckErroItemInConfig(XmlNode node)
		{
			if (node != null)
			{
				// Only the first config and the first batch under the node are used.
				XmlElement configElement = node.SelectSingleNode("config") as XmlElement;
				XmlElement batchElement = node.SelectSingleNode("batch") as XmlElement;
				XmlNodeList erroList = configElement == null ? null : configElement.ChildNodes;
				int count = erroList == null ? 0 : erroList.Count;
				List<XmlNode> tmpList = new List<XmlNode>();
				if (configElement != null && count != 0)
				{
					// The children are copied to a list first because AppendChild moves each node
					// out of config, which changes erroList while it is being walked.
					foreach (XmlNode _node in erroList)
					{
						tmpList.Add(_node);
					}

					foreach (XmlNode _node in tmpList)
					{
						batchElement.AppendChild(_node);
					}
				}
			}
		}

		/// <summary>
		/// 插入批次列表项，映射 批次对应 资源列表！
		/// </summary>
		/// <param name="batchID"></param>
		/// <param name="strFile"></param>
		public void AddBatchItem(string batchID, string strFile)
        {
            // Files are appended in call order, and a new id gets its own list.
            if (m_dictBatchList.ContainsKey(batchID))
            {
                m_dictBatchList[batchID].Add(strFile);
            }
            else
            {
                List<string> newList = new List<string>();
                newList.Add(strFile);
                m_dictBatchList.Add(batchID, newList);
            }
        }

		/// <summary>
		/// 获取资源列表！
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, VersionInfo> GetResourceList()
        {
            return m_dictVersionList;
        }

		public Dictionary<string, VersionInfo> GetNationResourceList()
		{
			// Starts from a copy of the batch map, so adding entries here does not change
			// m_dictVersionList.
			Dictionary<string, VersionInfo> dict = new Dictionary<string, VersionInfo>(m_dictVersionList);
			
			foreach (string lang in UpdateConfig.lstInstallLanguages)
			{
				// An installed language missing from the list gets an empty dictionary created by
				// this lookup, and so adds nothing.
				Dictionary<string, VersionInfo> langDict = GetNationLangDict(lang);
				foreach (var vi in langDict)
				{
					// Batch entries win over language entries, and languages win over audio, for
					// the same file name.
					if (dict.ContainsKey(vi.Key)) Debug.Log("GetNationResourceList already exsist id=" + vi.Key);
					else dict.Add(vi.Key, vi.Value);
				}
			}

			foreach (string audio in UpdateConfig.lstInstallAudios)
			{
                Debug.Log("audio install id=" + audio);
                Dictionary<string, VersionInfo> audioDict = GetNationAudioDict(audio);
				foreach (var vi in audioDict)
				{
					if (dict.ContainsKey(vi.Key)) Debug.Log("GetNationResourceList already exsist id=" + vi.Key);
					else dict.Add(vi.Key, vi.Value);
				}
			}
			return dict;
		}

        /// <summary>
		/// 更新一个资源文件的信息
		/// </summary>
		/// <param name="strFile"></param>
		/// <param name="md5"></param>
		/// <param name="size"></param>
		public void UpdateFile(string strFile, string md5, string size)
        {
            // A new file is added under the first batch.
            if (m_dictXmlElementList.ContainsKey(strFile))
            {
				// Only the XML node changes for a known file; the m_dictVersionList entry stays as
				// it was.
				m_dictXmlElementList[strFile].SetAttribute("md5", md5);
				m_dictXmlElementList[strFile].SetAttribute("size", size);
            }
            else
            {
                VersionInfo item = VersionInfo.zero;
                item.strFile = strFile;
                item.strMd5 = md5;
                item.strSize = size;
                XmlNode App = m_xmlResourceListDoc.SelectSingleNode("app");

                XmlElement batchElement = App.SelectSingleNode("batch") as XmlElement;

                XmlElement element = m_xmlResourceListDoc.CreateElement("Bundle");

                element.SetAttribute("file", strFile);
                element.SetAttribute("md5", md5);
				element.SetAttribute("size", size);
                batchElement.AppendChild(element);
                // The indexer overwrites any entry left under this name in the batch map.
                m_dictVersionList[strFile] = item;
                m_dictXmlElementList.Add(strFile, element);
            }
        }

        public void DeleteFile(string strFile)
        {
            if (m_dictXmlElementList.ContainsKey(strFile))
            {
                // Removes the node from whichever parent holds it and drops the name from the
                // element map; m_dictVersionList and the batch lists stay the same.
                XmlNode parentNode = m_dictXmlElementList[strFile].ParentNode;
                parentNode.RemoveChild(m_dictXmlElementList[strFile]);

                m_dictXmlElementList.Remove(strFile);
            }
        }

		/// <summary>
		/// 获取一个资源文件的MD5值
		/// </summary>
		/// <param name="strFile"></param>
		/// <returns></returns>
		public string GetFileMd5(string strFile)
        {
            if (m_dictXmlElementList.ContainsKey(strFile))
            {
                // Returns "" when the node has no md5 attribute and null when the file is not
                // mapped at all.
                return m_dictXmlElementList[strFile].GetAttribute("md5");
            }

            return null;
        }

		/// <summary>
		/// 获取一个资源文件的size
		/// </summary>
		/// <param name="strFile"></param>
		/// <returns></returns>
		public string GetFileSize(string strFile)
		{
			if (m_dictXmlElementList.ContainsKey(strFile))
			{
				return m_dictXmlElementList[strFile].GetAttribute("size");
			}

			return null;
		}
		
		/// <summary>
		/// 获取资源列表文件
		/// </summary>
		/// <returns></returns>
		public string GetFile()
        {

            // Includes every change made by UpdateFile, DeleteFile and UpdateCatchElement;
            // InitResourceInfoListFile must have loaded a document first.
            return m_xmlResourceListDoc.InnerXml;
        }

		/// <summary>
		/// 获取版本文件
		/// </summary>
		/// <returns></returns>
		public string GetVersionFile()
		{
			return m_xmlVersionDoc.InnerXml;
		}

		protected bool IntToBool(string strOne)
		{
			// Only the exact text "1" is true; "true" or " 1" give false.
			return !string.IsNullOrEmpty(strOne) && strOne.Equals("1");
		}

        /// <summary>
        /// Set by InitResourceInfoListFile after it has parsed non-empty input.
        /// </summary>
        public bool isResourceListInit = false;
    }
}
