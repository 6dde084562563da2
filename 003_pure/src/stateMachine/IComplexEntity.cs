using System.Collections.Generic;
using pure.stateMachine.machine;
using pure.ticker;

namespace pure.stateMachine {
    /// <summary>
    ///     接口化.使用类型组合能力进行能力验证
    /// </summary>
    public interface IComplexEntity : IEntity {
        /// <summary>
        ///     时间相关
        /// </summary>
        TimeVo time { get; set; }

        /// <summary>
        ///     服务器直接控制当前状态而非模型驱动
        /// </summary>
        bool serverControl { get; set; }

        /// <summary>
        /// 主要的状态控制器.(配置时应存在)
        /// </summary>
        RpxController runtimeController { get; }

        /// <summary>
        /// 获取对象属性数量
        /// </summary>
        int countAttaches { get;}

        /// <summary>
        /// Switches state by name on the given layer, passing arg along.
        /// </summary>
        void ChangeState(string tb, int layer, object arg);

        /// <summary>
        ///     添加子属性
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T Attach<T>(T aux) where T : IAuxiliary;

        /// <summary>
        /// Removes one attachment and returns it.
        /// </summary>
        T Detach<T>(T aux) where T : IAuxiliary;
        void DetachAll<T>() where T : IAuxiliary;
        /// <summary>
        /// Removes by index and reports whether something was removed.
        /// </summary>
        bool Detach(int at);

        /// <summary>
        ///     获取子属性
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T GetAttach<T>();

        T[] GetAttachs<T>();
        /// <summary>
        /// Count of attachments of type T.
        /// </summary>
        int GetAttackCount<T>();
        /// <summary>
        /// Adds matching attachments into the caller's list instead of allocating a new array.
        /// </summary>
        void GetAttachs<T>(IList<T> to);
        IAuxiliary GetAttachAt(int at);
    }
}
