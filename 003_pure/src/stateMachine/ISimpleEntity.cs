using pure.stateMachine.core;

namespace pure.stateMachine {
    /// <summary>
    /// Entity driven by a queue of states.
    /// </summary>
    public interface ISimpleEntity : IEntity {
        StateMachine machine { get; }
        IState currentState { get; }
        bool finished { get; }


        /// <summary>
        ///     切换到指定的状态.如果参数留空则使用内置状态机进行切换得到下一个状态
        /// </summary>
        /// <param name="state"></param>
        void ChangeState(IState state = null);

        /// <summary>
        ///     切换全局状态
        /// </summary>
        /// <param name="state"></param>
        void ChangeGloableState(IState state);

        /// <summary>
        ///     添加状态.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="ahead">是否添加到开始</param>
        void AppendState(IState state, bool ahead = false);

        /// <summary>
        ///     清除状态队列中的所有状态.用于处理立即中止当前处理的情况
        /// </summary>
        void ClearStateList();

        /// <summary>
        ///     驱动执行下一个状态
        /// </summary>
        void ProcessNext();
    }
}
