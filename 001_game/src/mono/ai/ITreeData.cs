/*
 * Named holder of text content that also accepts a content hash and raw byte data.
 */
using XLua;

namespace game.mono.ai {
    public interface ITreeData {
        string name { get; }
        string content { get; set; }
        void SetContentHash(int value);
        void SetData(byte[] val);
    }

}
