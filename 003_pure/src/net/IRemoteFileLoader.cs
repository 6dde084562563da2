/*
 * Describes a file loader. It is configured with a progress callback, a thread policy and a retry
 * count, started by Load and stopped by Abort, and it reports errno and errmsg.
 */
namespace pure.net {
    public interface IRemoteFileLoader {
        int errno { get; }
        string errmsg { get; }
        void Load(); //加载
        void SetProgress(ProgressCallback cb);
        void SetThreadPolicy(LoadThreadPolicy p);
        void RetryCount(int v);
        void Abort();
    }
}
