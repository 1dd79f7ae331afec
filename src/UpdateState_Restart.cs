/*
 * On entering, after the base begin logic, logs to the launcher tag and broadcasts the hot-update
 * reload message through the global messenger.
 */
using GFramework;

namespace ResUpdate
{
    class UpdateState_Restart : UpdateState
    {
        public UpdateState_Restart(int stateid, State parent) : base(stateid, parent)
        {

        }

        protected override void OnStateBegin(params object[] parameter)
        {
            base.OnStateBegin(parameter);

            LSLog.Log(LSLogTag.LAUNCHER, "[更新]进入重启状态");
            Global.Messenger.Broadcast(DgMsgID.DgMsg_HOTUPDATE_RELOAD);
        }
    }
}
