/*
 * A hierarchical state machine in which each state owns a table of child states by ID and at most
 * one active child. Update runs a state's own logic and then its active child's, recursively down
 * the chain. Switching children ends the old chain bottom-up before starting the new one, and
 * subclasses hook in through the four virtual methods.
 */
using System.Collections.Generic;

namespace GFramework
{
    /// <summary>
    /// 分层状态机：每个状态持有子状态，当前子状态随父状态一起更新
    /// </summary>
    public class State : IMsgPipe
    {
        private int m_nStateID;
        private State m_parent;
        private bool m_bInit = false;
        private State m_curSubState = null;
        /// <summary>
        /// IDs are unique per parent; adding a second state with the same ID replaces the first.
        /// </summary>
        private Dictionary<int, State> m_dictSubState = new Dictionary<int, State>();

        public State(int stateid, State parent)
        {
            m_nStateID = stateid;
            m_parent = parent;
        }

        public int StateID { get { return m_nStateID; } }

        // 只初始化一次
        public void Init()
        {
            if (m_bInit) return;
            m_bInit = true;
            OnStateInit();
        }

        public void AddSubState(State state)
        {
            m_dictSubState[state.StateID] = state;
            // Init is called here, so each child's OnStateInit runs when it is added, and at most
            // once.
            state.Init();
        }

        // 进入子状态; 当前状态在OnStateBegin之前设置, 以便OnStateBegin里的切换生效
        public void SetSubState(int stateid, params object[] parameter)
        {
            // Throws KeyNotFoundException for an ID never added. It does not end the previous
            // child; GotoSubState does that first.
            m_curSubState = m_dictSubState[stateid];
            m_curSubState.OnStateBegin(parameter);
        }

        public void GotoSubState(int stateid, params object[] parameter)
        {
            EndSubState();
            SetSubState(stateid, parameter);
        }

        public void GotoBrotherState(int stateid, params object[] parameter)
        {
            // Switches the parent to a sibling, which ends this state. It needs a parent, so a
            // root state cannot use it.
            m_parent.GotoSubState(stateid, parameter);
        }

        public void Update()
        {
            // Parent logic runs before the child's, e.g. a root with active child A, whose own
            // active child is B, updates root, A, B in that order.
            OnUpdate();
            if (m_curSubState != null) m_curSubState.Update();
        }

        // 结束当前的状态链
        public void Destory()
        {
            EndSubState();
            // Children end before their parents, so OnStateEnd of the deepest state runs first.
            OnStateEnd();
        }

        private void EndSubState()
        {
            State state = m_curSubState;
            // Cleared before ending the child, so a switch triggered from the child's OnStateEnd
            // does not end it a second time.
            m_curSubState = null;
            if (state != null) state.Destory();
        }

        protected virtual void OnStateInit() { }

        protected virtual void OnStateBegin(params object[] parameter) { }

        protected virtual void OnStateEnd() { }

        protected virtual void OnUpdate() { }
    }

    /// <summary>
    /// 消息管道：记录插入的管道
    /// </summary>
    public class IMsgPipe
    {
        private List<IMsgPipe> m_listMsgPipe = new List<IMsgPipe>();

        public void PlugInMsgPipe(IMsgPipe pipe)
        {
            // Each pipe appears once; repeated plugs are ignored.
            if (!m_listMsgPipe.Contains(pipe)) m_listMsgPipe.Add(pipe);
        }

        public void PullOutMsgPipe(IMsgPipe pipe)
        {
            m_listMsgPipe.Remove(pipe);
        }
    }
}
