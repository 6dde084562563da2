using System.IO;
using System.Text;
using pure.utils.fileTools;
using HashCode = pure.utils.mathTools.HashCode;

namespace pure.net {
    /// <summary>
    /// Checks whether the target file already exists with the expected hash so that the download
    /// can be skipped.
    /// </summary>
    struct FileRotate {
        string _file;
        internal FileRotate(string f) {
            _file = f;
        }

        internal bool TryRotate(HashCode hash) {
            return File.Exists(_file) && HashCode.Parse(FileHash.ComputeFileMD5(_file, new StringBuilder())) == hash;
        }

        internal void Rotate() {
        }
    }
}
