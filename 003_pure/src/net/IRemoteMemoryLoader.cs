/*
 * Describes a load runner whose result is held in memory and can be read as raw bytes or as text.
 */
namespace pure.net {
    public interface IRemoteMemoryLoader : ILoadRunner {
        byte[] data { get; }
        string text { get; }

    }
}
