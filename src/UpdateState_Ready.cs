/*
 * First sub-state. Each entry replaces the local app, local updated and server version lists with
 * newly initialized objects, then moves straight to version verification.
 */
using GFramework;

namespace ResUpdate
{
    class UpdateState_Ready : UpdateState
    {
        public UpdateState_Ready(int stateid, State parent) : base(stateid, parent)
        {

        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
        }

        protected override void OnStateBegin(params object[] parameter)
        {
            base.OnStateBegin(parameter);

            dataMgr.localAppVerList = new VersionlistData();
            dataMgr.localAppVerList.Initialize();
            dataMgr.localUpdatedVerList = new VersionlistData();
            dataMgr.localUpdatedVerList.Initialize();
            dataMgr.serverVerList = new VersionlistData();
            dataMgr.serverVerList.Initialize();

            LSLog.Log(LSLogTag.LAUNCHER, "[更新]进入准备状态");
            // The switch happens inside OnStateBegin, so this state is left during its own entry.
            GotoBrotherState((int)UpdateStateType.UST_VERSION_VERIFY);
        }

        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]离开准备状态");
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
    }
}
