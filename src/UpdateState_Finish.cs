/*
 * On entering, after the base begin logic, logs to the launcher tag and broadcasts the process-end
 * message through the global messenger.
 */
using GFramework;

namespace ResUpdate
{
    class UpdateState_Finish : UpdateState
    {
        public UpdateState_Finish(int stateid, State parent) : base(stateid, parent)
        {

        }

        protected override void OnStateBegin(params object[] parameter)
        {
            base.OnStateBegin(parameter);

            LSLog.Log(LSLogTag.LAUNCHER, "[更新]进入完成状态");
            Global.Messenger.Broadcast(DgMsgID.DgMsg_PROCESS_END);
        }
    }
}
