/*
 * Holds a current state and a global state for an entity and runs both on each update, the global
 * state first. Null or rejected states are replaced with NothingState, so callers can call
 * Execute, Exit and Enter on them without checks. On a change, the old state exits, the new one
 * gets the entity and then enters. A disposed entity forces NothingState. previousState reports
 * NothingState as null.
 */
namespace pure.stateMachine.core
{
    /// <summary>
    /// 状态机管理器
    /// </summary>
    public class StateMachine
    {
        /// <summary>
        /// 宿主
        /// </summary>
        private IEntity _entity;

        /// <summary>
        /// 上一个状态
        /// </summary>
        private IState _previousState;

        #region api

        /// <summary>
        /// 当前状态
        /// </summary>
        internal IState currenState { get; private set; }

        /// <summary>
        /// 全局状态
        /// </summary>
        internal IState gloabState { get; private set; }

        /// <summary>
        /// 上个状态
        /// </summary>
        internal IState previousState => this._previousState is NothingState ? null : this._previousState;

        #endregion

        /// <summary>
        /// 状态机管理器
        /// </summary>
        /// <param name="owner">宿主</param>
        /// <param name="currState">初始状态</param>
        /// <param name="globalState">全局状态</param>
        public StateMachine(IEntity owner, IState currState = null, IState globalState = null)
        {
            this._entity = owner;
            // Null arguments become NothingState, so the state fields are set from the start.
            this.currenState = currState ?? NothingState.Instance;
            this.gloabState = globalState ?? NothingState.Instance;
            // The previous state starts equal to the current one, so previousState is null until a
            // real state has been left.
            this._previousState = this.currenState;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="now"></param>
        public void UpdateNow(double now)
        {
            // The global state runs before the current state on each tick.
            this.gloabState.Execute(now);
            this.currenState.Execute(now);
        }

        /// <summary>
        /// 切换状态
        /// </summary>
        /// <param name="newState">目标状态</param>
        public void ChangeState(IState newState = null)
        {
            //1.上个状态离开
            this._previousState = this.currenState;
            // The old state exits before the new one is chosen and entered.
            this._previousState.Exit();

            //3.当前状态 执行目标状态
            if (!this._entity.isDisposed && newState != null) this.currenState = newState;
            else this.currenState = NothingState.Instance;
            // SetEntity runs before Enter, so the state has its host when Enter runs; NothingState
            // gets it too.
            this.currenState.SetEntity(this._entity);
            this.currenState.Enter();
        }

        /// <summary>
        /// 切换 全局状态
        /// </summary>
        /// <param name="newState">目标全局状态</param>
        public void ChangeGlobalState(IState newState)
        {
            this.gloabState.Exit();

            // Like ChangeState, a disposed entity or a null argument installs NothingState
            // instead.
            if (this._entity.isDisposed || newState == null) this.gloabState = NothingState.Instance;
            else this.gloabState = newState;

            this.gloabState.SetEntity(this._entity);
            this.gloabState.Enter();
        }

        /// <summary>
        /// 清除状态机
        /// </summary>
        internal void Clear()
        {
            // The current state exits before being replaced, so Clear calls Exit on each state it
            // drops.
            this.currenState.Exit();
            this.currenState = NothingState.Instance;//当前状态

            this._previousState = NothingState.Instance;// 上个状态

            if (this.gloabState != null) this.gloabState.Exit();//全局状态
            this.gloabState = NothingState.Instance;
        }
        public void Dispose()
        {
            // States are cleared and exited while the entity is still set; only then is the
            // reference dropped.
            this.Clear();
            this._entity = null;
        }
    }
}
