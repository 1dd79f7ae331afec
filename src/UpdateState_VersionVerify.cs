/*
 * Checks local version data, then fetches the server's version.xml and picks the next update
 * state. On entry it reads the bundled version text and, if present, the copy in the persistent
 * folder, and parses them into dataMgr's two local lists. If the bundled app is newer than the
 * persistent copy, it broadcasts the three cache-clean messages and uses the bundled list as the
 * updated list. It then reports versions and requests version.xml, unless this is a base package,
 * which goes straight to finish. Success moves to resource update, error to finish, and timeout
 * raises a download error that the retry message answers by requesting again.
 */
using UnityEngine;
using GFramework;
using System.IO;

namespace ResUpdate
{
	/// <summary>
	/// 版本校验状态
	/// </summary>
	class UpdateState_VersionVerify : UpdateState
	{
        /// <summary>
        /// Holds the request from the latest RequestVersionFileFromServer call; its three callbacks
        /// decide the next state.
        /// </summary>
        private GFramework.HttpObject m_requestVersion = null;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="stateid"></param>
		/// <param name="parent"></param>
		public UpdateState_VersionVerify(int stateid, State parent) : base(stateid, parent) { }

        #region override

        /// <summary>
        /// 状态初始化(只执行一次)
        /// </summary>
		protected override void OnStateInit()
		{
			base.OnStateInit();
			// A retry repeats only the server request; the local files are not read or compared
			// again.
			Global.Messenger.AddListener(DgMsgID.DgMsg_DOWNLOAD_VERSION_RETRY, RequestVersionFileFromServer);
        }

		/// <summary>
		/// 状态进入
		/// </summary>
		/// <param name="parameter"></param>
		protected override void OnStateBegin(object[] parameter)
		{
			base.OnStateBegin(parameter);
			LSLog.Log(LSLogTag.Update, "[更新]进入版本验证状态");
			VersionCampare();
		}

		/// <summary>
		/// 状态结束
		/// </summary>
		protected override void OnStateEnd()
		{
			base.OnStateEnd();
            LSLog.Log(LSLogTag.Update, "[更新]离开版本验证状态");
			// Removes the retry listener added in OnStateInit, so retry messages sent after
			// leaving no longer start requests.
			Global.Messenger.RemoveListener(DgMsgID.DgMsg_DOWNLOAD_VERSION_RETRY, RequestVersionFileFromServer);
		}

        /// <summary>
        /// 状态帧更新
        /// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

        #endregion

        /// <summary>
        /// Returns true only when version/version.xml exists in the persistent folder. When it is
        /// missing, both ref strings get the bundled text, so both lists parse the same data.
        /// </summary>
        private bool LoadVersionFile(ref string strLocalUpdateData, ref string strLocalAppData)
		{
			bool bIsUpdateVersionExist = false;

			//原有的局部更新版本文件
			strLocalAppData = GameUtils.ReadResourceText("version");
			
			//更新文件夹下的局部更新版本文件
			string strVerFile = GameUtils.strPersistentDir + "version/version.xml";
			bIsUpdateVersionExist = File.Exists(strVerFile);
			if (bIsUpdateVersionExist)
			{
				strLocalUpdateData = GameUtils.ReadStreamFile(strVerFile);
			}
			else
			{
				strLocalUpdateData = strLocalAppData;
            }

			BuryPointManager.Instance().Step("Verify_CheckVersionXml", bIsUpdateVersionExist);

            return bIsUpdateVersionExist;
		}

		private void VersionCampare()
		{
			string strLocalUpdateDataString = "";
			string strLocalAppDataString = "";
			// dataMgr.localUpdatedVerList and localAppVerList must already exist, because
			// InitVersionFile is called on them directly.
			bool bIsUpdateVersionExist = LoadVersionFile(ref strLocalUpdateDataString, ref strLocalAppDataString);
			dataMgr.localUpdatedVerList.InitVersionFile(strLocalUpdateDataString);
			dataMgr.localAppVerList.InitVersionFile(strLocalAppDataString);

			//如果存在的是更新文件夹的版本文件并且app版本高于目前的版本
			if (bIsUpdateVersionExist)
			{
				if (dataMgr.localAppVerList.IsMyVersionHigher(dataMgr.localUpdatedVerList))
				{
					
					Global.Messenger.Broadcast(DgMsgID.DgMsg_CLEAN_SECOND_CACHE);
					Global.Messenger.Broadcast(DgMsgID.DgMsg_CLEAN_FIRST_CACHE);
					Global.Messenger.Broadcast(DgMsgID.DgMsg_CLEAN_THIRD_CACHE);
					// After this the two properties point to the same object, so later changes to
					// one show in the other.
					dataMgr.localUpdatedVerList = dataMgr.localAppVerList;
					BuryPointManager.Instance().Step("Verify_ClearCache");
				}
			}

			// Analytics and the UI version label both take the updated list's visible version,
			// which may be the bundled one from the step above.
			BuryPointManager.Instance().strUpdateVersion = dataMgr.localUpdatedVerList.m_strAppVisVersion;
			BuryPointManager.Instance().strUpdateVersionCode = dataMgr.localUpdatedVerList.nCodeVersionNum.ToString();
			BuryPointManager.Instance().Step("Verify_LocalVersion", dataMgr.localAppVerList.m_strAppVisVersion);
			BuryPointManager.Instance().Step("Verify_LocalUpdateVersion", dataMgr.localUpdatedVerList.m_strAppVisVersion);
			Global.Messenger.Broadcast(DgMsgID.DgMsg_SET_UI_VERNUM, dataMgr.localUpdatedVerList.m_strAppVisVersion);
			RequestVersionFileFromServer();
		}

		private void RequestVersionFileFromServer()
		{
			// Base packages make no network request and end the update here.
			if(GameConfig.bIsBasePackage == false)
			{
				LSLog.Log(LSLogTag.Update, "[更新]请求下载Version.xml:" + dataMgr.versionDownloadAddr);
				//请求version文件  
				m_requestVersion = HttpManager.Instance.CreateHttpRequest(dataMgr.versionDownloadAddr);
				m_requestVersion.OnHttpSucceed = OnVersionHttpSucceed;
				m_requestVersion.OnHttpError = OnVersionHttpError;
				// The timeout callback is wrapped in a lambda, while success and error are
				// assigned directly.
				m_requestVersion.OnHttpTimeOut = (obj) => { OnVersionHttpTimeOut(obj); };
				BuryPointManager.Instance().Step("Verify_RequestVersion");
			}
			else
			{
				GotoBrotherState((int)UpdateStateType.UST_FINISH);
			}
		}

		private void OnVersionHttpSucceed(string content)
		{
			LSLog.Log(LSLogTag.Update, "[更新]请求version.xml成功");
			BuryPointManager.Instance().Step("Verify_Vesion_Succeed");
			// dataMgr.serverVerList must exist. Its parsed numbers and url are what the
			// resource-update state works with.
			dataMgr.serverVerList.InitVersionFile(content);
			GotoBrotherState((int)UpdateStateType.UST_RESUPDATE);
		}

		private void OnVersionHttpError(string error)
		{
			LSLog.Log(LSLogTag.Update, "[更新]请求version.xml失败");
			BuryPointManager.Instance().Step("Verify_Vesion_Error");
			// Unlike a timeout, an HTTP error ends the update without asking the user.
			GotoBrotherState((int)UpdateStateType.UST_FINISH);
		}

		private void OnVersionHttpTimeOut(object obj)
		{
			LSLog.Log(LSLogTag.Update, "[更新]请求version.xml超时");
			BuryPointManager.Instance().Step("Verify_Vesion_OverTime");


			// Non-base packages show a version-file download error; the user's retry comes back
			// through the retry message registered in OnStateInit.
			if (GameConfig.bIsBasePackage == false)			//不是是基础包，连接版本文件失败则提示
				Global.Messenger.Broadcast(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, eDownLoadError.VersionFile);
			else
				GotoBrotherState((int)UpdateStateType.UST_FINISH); 	//是基础包还是走下去
		}
	}
}
