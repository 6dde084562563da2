/*
 * Sets the contract for gathering the running TreeCore entries for an input into a dictionary that
 * the caller supplies, keyed by int.
 */
using System.Collections.Generic;
using pure.database.tree;

namespace pure.behavior {
    public interface IDistributor {
        void FindRunning(IBehaviorInput input, Dictionary<int, TreeCore> to);
    }
}
