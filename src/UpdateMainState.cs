/*
 * Root of the update state machine. On init it registers five sub-states (ready, version verify,
 * resource update, restart, finish) and listens for the update-finish message. Start enters the
 * ready state. The finish message leads to restart when a reload is needed, otherwise to finish.
 */
using GFramework;

namespace ResUpdate
{
    class UpdateMainState : State        //用有限状态机做逻辑切换
    {
        public UpdateMainState(int stateid, State parent) : base(stateid, parent)
        {

        }

        protected override void OnStateInit()
        {
            base.OnStateInit();
            AddSubState(UpdateStateFactory.CreateState(UpdateStateType.UST_READY, this));
            AddSubState(UpdateStateFactory.CreateState(UpdateStateType.UST_VERSION_VERIFY, this));
            AddSubState(UpdateStateFactory.CreateState(UpdateStateType.UST_RESUPDATE, this));
            AddSubState(UpdateStateFactory.CreateState(UpdateStateType.UST_RESTART, this));
            AddSubState(UpdateStateFactory.CreateState(UpdateStateType.UST_FINISH, this));

            base.OnStateInit();
            Global.Messenger.AddListener(DgMsgID.DgMsg_UPDATE_FINISH, OnUpdateFinish);
        }

        public void Start()
        {
            // 第一个状态
            SetSubState((int)UpdateStateType.UST_READY);
        }
        protected override void OnStateEnd()
        {
            base.OnStateEnd();
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_UPDATE_FINISH, OnUpdateFinish);
        }
        /// <summary>
        /// bIsLauncherFinish is set only on the finish path, after the sub-state switch; the
        /// restart path leaves it untouched.
        /// </summary>
        void OnUpdateFinish()
        {
            if (UpdateDataManager.Instance.bIsNeedReload)
                GotoSubState((int)UpdateStateType.UST_RESTART);
            else
            {
                GotoSubState((int)UpdateStateType.UST_FINISH);
                UpdateDataManager.Instance.bIsLauncherFinish = true;     // Launcher 完成
            }
        }
    }
}
