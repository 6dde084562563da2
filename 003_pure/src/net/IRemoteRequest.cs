/*
 * Receives the finished memory loader when a remote request completes.
 */
namespace pure.net {
    public interface IRemoteRequest {
        void OnComplete(IRemoteMemoryLoader loader);
    }
}
