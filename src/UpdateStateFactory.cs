/*
 * Maps an UpdateStateType to a new state object whose id is that type's integer value and whose
 * parent is the one passed in. Each call builds a fresh instance; nothing is cached.
 */
using GFramework;

namespace ResUpdate
{
    class UpdateStateFactory
    {
        /// <summary>
        /// A type without a case, such as UST_MAIN, returns null. The root state requests five of
        /// these types, and the resource update state requests the hot-update and package-update
        /// pair.
        /// </summary>
        public static State CreateState(UpdateStateType type, State parent)        //创建更新主状态下的子状态
        {
            State state = null;
            switch (type)
            {
                case UpdateStateType.UST_READY:
                    state = new UpdateState_Ready((int)UpdateStateType.UST_READY, parent);
                    break;
                case UpdateStateType.UST_VERSION_VERIFY:
                    state = new UpdateState_VersionVerify((int)UpdateStateType.UST_VERSION_VERIFY, parent);
                    break;
                case UpdateStateType.UST_RESUPDATE:
                    state = new UpdateState_ResUpdate((int)UpdateStateType.UST_RESUPDATE, parent);
                    break;
                case UpdateStateType.UST_RESUPDATE_HOTUPDATE:
                    state = new UpdateState_HotUpdate((int)UpdateStateType.UST_RESUPDATE_HOTUPDATE, parent);
                    break;
                case UpdateStateType.UST_RESUPDATE_PACKAGEUPDATE:
                    state = new UpdateState_PackageUpdate((int)UpdateStateType.UST_RESUPDATE_PACKAGEUPDATE, parent);
                    break;
                case UpdateStateType.UST_RESTART:
                    state = new UpdateState_Restart((int)UpdateStateType.UST_RESTART, parent);
                    break;
                case UpdateStateType.UST_FINISH:
                    state = new UpdateState_Finish((int)UpdateStateType.UST_FINISH, parent);
                    break;
            }
            return state;
        }
    }
}
