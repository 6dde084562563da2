using System;
using pure.ticker;

namespace pure.stateMachine {
    /// <summary>
    /// Ticked, disposable entity with a stable id and a runtime id.
    /// </summary>
    public interface IEntity : ITicker, IDisposable {
        /// <summary>
        ///     id
        /// </summary>
        long id { get; }

        /// <summary>
        ///     名称
        /// </summary>
        string name { get; set; }

        /// <summary>
        ///     运行时ID
        /// </summary>
        int runtimeId { get; set; }

        /// <summary>
        ///     运行ticker
        /// </summary>
        IEntityTicker ticker { get; set; }

        /// <summary>
        ///     是否被释放
        /// </summary>
        bool isDisposed { get; }

        /// <summary>
        ///     将会被释放
        /// </summary>
        bool willDispose { get; }

        /// <summary>
        ///     进入管理
        /// </summary>
        void Initialize();

        /// <summary>
        ///     将会被释放
        ///     如果操作比较频繁.被释放的对象被存储好一会再退出
        /// </summary>
        void MarkWillDispose();
    }
}
