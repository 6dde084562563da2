/*
 * Describes a disposable load job. The Start coroutine drives the load, byte counters track
 * progress, and the error and fatal flags report failure.
 */
using System;
using System.Collections;

namespace pure.net {
    public interface ILoadRunner : IDisposable {
        bool error { get; }
        bool fatal { get; }
        long byteLoaded { get; }
        long byteTotal { get; }
        IEnumerator Start();
    }
}
