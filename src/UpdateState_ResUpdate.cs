/*
 * Decides which kind of update runs. On entry, CheckUpdate requires the server list's must-update
 * flag. It then tries three checks in order and stops at the first that asks for an update: a
 * platform-specific version, a forced minimum app version, and the general four-part version. A
 * positive check records PACKAGE or RESOURCE in m_eUpdateType, which selects the package-update or
 * hot-update sub-state; otherwise the machine moves to the finish state.
 */
using GFramework;
using System.Collections.Generic;
using UnityEngine;

namespace ResUpdate
{
    class UpdateState_ResUpdate : UpdateState
    {
        //这次启动需要执行的更新类型
        private UpdateType m_eUpdateType = UpdateType.NULL;

        public UpdateState_ResUpdate(int stateid, State parent) : base(stateid, parent)
        {

        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
            AddSubState(UpdateStateFactory.CreateState(UpdateStateType.UST_RESUPDATE_HOTUPDATE, this));
            AddSubState(UpdateStateFactory.CreateState(UpdateStateType.UST_RESUPDATE_PACKAGEUPDATE, this));

            base.OnStateInit();
        }

        protected override void OnStateBegin(params object[] parameter)
        {
            base.OnStateBegin(parameter);
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]进入资源更新状态");

            CheckUpdate();
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]离开资源更新状态");
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// CheckUpdateType runs only when bMustUpdate is true. It returns true only after setting
        /// m_eUpdateType to PACKAGE or RESOURCE, so one of the two branches is taken.
        /// </summary>
        private void CheckUpdate()
        {
            if (dataMgr.serverVerList.bMustUpdate && CheckUpdateType())        //大版本或小版本标记,
            {
                if (m_eUpdateType == UpdateType.PACKAGE)
                {
                    BuryPointManager.Instance().Step("Update_PackageUpdate");
                    GotoSubState((int)UpdateStateType.UST_RESUPDATE_PACKAGEUPDATE);
                }
                else if (m_eUpdateType == UpdateType.RESOURCE)
                {
                    BuryPointManager.Instance().Step("Update_ResUpdate");
                    GotoSubState((int)UpdateStateType.UST_RESUPDATE_HOTUPDATE);
                }
            }
            else
            {
                GotoBrotherState((int)UpdateStateType.UST_FINISH);
            }
        }

        /// <summary>
        /// 判断进行什么类型的更新
        /// </summary>
        /// <returns></returns>
        private bool CheckUpdateType()
        {
            string version;
            if (CheckPlatformPackUpdate(out version))
            {
                // When a platform version triggers the update, it replaces the server list's
                // m_strAppVisVersion.
                dataMgr.serverVerList.m_strAppVisVersion = version;
                return true;
            }
            if (CheckForcePackUpdate())
                return true;
            if (CheckVersion())
                return true;

            return false;
        }

        private bool CheckPlatformPackUpdate(out string version)
        {
            // version receives the platform version even when the method returns false;
            // CheckUpdateType uses it only on true.
            version = string.Empty;
            if (dataMgr.serverVerList.m_dicPlatformVerInfo == null) return false;

            string strGameSDKConfigPlatForm = SDKBridge.GetGameSDKConfigPlatForm("enjoymi");
            Debug.LogFormat("[CheckPlatformPackUpdate] strGameSDKConfigPlatForm: {0}", strGameSDKConfigPlatForm);
            foreach (KeyValuePair<string, string> v in dataMgr.serverVerList.m_dicPlatformVerInfo){
                Debug.LogFormat("[CheckPlatformPackUpdate] m_dicPlatformVerInfo: {0}", v);
            }
            if (dataMgr.serverVerList.m_dicPlatformVerInfo.ContainsKey(strGameSDKConfigPlatForm))
            {
                string platformVersion = dataMgr.serverVerList.m_dicPlatformVerInfo[strGameSDKConfigPlatForm];
                version = platformVersion;
                string[] platformVersionArray = platformVersion.Split('.');

                int platformFirstVersion = int.Parse(platformVersionArray[0]);
                int platformSecondVersion = int.Parse(platformVersionArray[1]);
                int platformThridVersion = int.Parse(platformVersionArray[2]);
                int platformFourthVersion = int.Parse(platformVersionArray[3]);
                Debug.LogFormat("[CheckPlatformPackUpdate] strVersion: {0}", platformVersion);
                Debug.LogFormat("[CheckPlatformPackUpdate] localUpdatedVerList: {0}.{1}.{2}.{3}", dataMgr.localUpdatedVerList.nFirstVersionNum, dataMgr.localUpdatedVerList.nSecondVersionNum, dataMgr.localUpdatedVerList.nThridVersionNum, dataMgr.localUpdatedVerList.nFourthVersionNum);

                if (platformFirstVersion < dataMgr.localUpdatedVerList.nFirstVersionNum)
                {
                    return false;
                }
                else if (platformFirstVersion > dataMgr.localUpdatedVerList.nFirstVersionNum)
                {
                    m_eUpdateType = UpdateType.PACKAGE;
                    return true;
                }
                else
                {

                    if (platformSecondVersion < dataMgr.localUpdatedVerList.nSecondVersionNum)
                    {
                        return false;
                    }
                    else if (platformSecondVersion > dataMgr.localUpdatedVerList.nSecondVersionNum)
                    {
                        m_eUpdateType = UpdateType.PACKAGE;
                        return true;
                    }
                    else
                    {

                        if (platformThridVersion < dataMgr.localUpdatedVerList.nThridVersionNum)
                        {
                            return false;
                        }
                        else if (platformThridVersion > dataMgr.localUpdatedVerList.nThridVersionNum)
                        {
                            m_eUpdateType = UpdateType.PACKAGE;
                            return true;
                        }
                        else
                        {
                            if (platformFourthVersion < dataMgr.localUpdatedVerList.nFourthVersionNum)
                            {
                                return false;
                            }
                            else if (platformFourthVersion > dataMgr.localUpdatedVerList.nFourthVersionNum)
                            {
                                m_eUpdateType = UpdateType.PACKAGE;
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogFormat("[CheckPlatformPackUpdate]: m_dicPlatformVerInfo not exist");
            }
            return false;

        }

        /// <summary>
        /// Flattens the local app version and the server's forced version with ConvertVersionNum,
        /// then forces a package when local is not greater. Example: local 1.2.3 gives 100020003
        /// and forced 1.10.0 gives 100100000, so PACKAGE. A 0 from either side, from an empty or
        /// non-numeric string, skips the check.
        /// </summary>
        private bool CheckForcePackUpdate()
        {
            if (!string.IsNullOrEmpty(dataMgr.serverVerList.strForceUpdateVisVersion))
            {
                long localVerNum = ConvertVersionNum(dataMgr.localAppVerList.m_strAppVisVersion);
                long serverVerNumFouce = ConvertVersionNum(dataMgr.serverVerList.strForceUpdateVisVersion);

                if (localVerNum == 0 || serverVerNumFouce == 0) return false;

                // Equal versions also force the package, since only a strictly greater local
                // version passes.
                if (!(localVerNum > serverVerNumFouce))
                {
                    m_eUpdateType = UpdateType.PACKAGE;
                    return true;
                }
            }

            return false;
        }

        private bool CheckVersion()
        {
            if (dataMgr.serverVerList.nFirstVersionNum < dataMgr.localUpdatedVerList.nFirstVersionNum)
            {
                return false;
            }
            else if (dataMgr.serverVerList.nFirstVersionNum > dataMgr.localUpdatedVerList.nFirstVersionNum)
            {
                m_eUpdateType = UpdateType.PACKAGE;
                return true;
            }
            else
            {

                if (dataMgr.serverVerList.nSecondVersionNum < dataMgr.localUpdatedVerList.nSecondVersionNum)
                {
                    return false;
                }
                else if (dataMgr.serverVerList.nSecondVersionNum > dataMgr.localUpdatedVerList.nSecondVersionNum)
                {
                    m_eUpdateType = UpdateType.RESOURCE;
                    return true;
                }
                else
                {

                    if (dataMgr.serverVerList.nThridVersionNum < dataMgr.localUpdatedVerList.nThridVersionNum)
                    {
                        return false;
                    }
                    else if (dataMgr.serverVerList.nThridVersionNum > dataMgr.localUpdatedVerList.nThridVersionNum)
                    {
                        m_eUpdateType = UpdateType.RESOURCE;
                        return true;
                    }
                    else
                    {

                        if (dataMgr.serverVerList.nFourthVersionNum < dataMgr.localUpdatedVerList.nFourthVersionNum)
                        {
                            return false;
                        }
                        else if (dataMgr.serverVerList.nFourthVersionNum > dataMgr.localUpdatedVerList.nFourthVersionNum)
                        {
                            m_eUpdateType = UpdateType.RESOURCE;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Example: "1.2.3" becomes "000100020003", parsed as 100020003. An empty string becomes
        /// "0000" and returns 0, and any string TryParse rejects also returns 0.
        /// </summary>
        private long ConvertVersionNum(string version)
        {
            // 每段补足4位再拼接, 各段位数不同时也按段比较
            version = string.Join("", System.Array.ConvertAll(version.Split('.'), part => part.PadLeft(4, '0')));
            long n;
            if (long.TryParse(version, out n))
            {
                return n;
            }

            return 0;
        }
    }
}
