using System.IO;

namespace pure.net {
    /// <summary>
    /// Checks whether the target file already exists so that the download can be skipped.
    /// </summary>
    struct FileRotate {
        string _file;
        internal FileRotate(string f) {
            _file = f;
        }

        internal bool TryRotate() {
            return File.Exists(_file);
        }

        internal void Rotate() {
        }
    }
}
