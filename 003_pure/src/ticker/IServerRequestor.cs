/*
 * Asks the server for the time, which is delivered as a long to the callback.
 */
using System;

namespace pure.ticker {
    public interface IServerRequestor {
        void RequestTime(Action<long> callBack);
    }
}
