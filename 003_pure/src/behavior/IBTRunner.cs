using System.Collections.Generic;
using pure.database.tree;
using pure.ticker;

namespace pure.behavior {
    /// <summary>
    /// A ticked runner that also reports which tree units are live, keyed by int id.
    /// </summary>
    public interface IBTRunner:IRunner,ITicker {
        /// <summary>
        ///     运行ID
        /// </summary>
        int runnerId { get; }
        /// <summary>
        ///     源ID
        /// </summary>
        int sourceId { get; }

        /// <summary>
        ///     执行Key
        /// </summary>
        string sourceKey { get; }

        /// <summary>
        ///     收集运行信息
        /// </summary>
        void CollectRunningInformation(Dictionary<int, TreeCore> to);
    }
}
