using System;
using System.Collections;

namespace pure.net
{
    /// <summary>
    /// One file being fetched from the resource site; Start runs the download a frame at a time.
    /// </summary>
    public interface IRemoteFile : IDisposable
    {
        bool error { get; }
        bool fatal { get; }
        long byteLoaded { get; }
        long byteTotal { get; }
        IEnumerator Start();
    }
}
