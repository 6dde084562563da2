using System;
using System.IO;
using System.Text;

namespace pure.utils.fileTools
{
    /// <summary>
    /// File reads and writes of whole files, and the path helpers the asset code names files with.
    /// </summary>
    public static partial class FileTools
    {
        /// <summary>
        /// Reads the whole file; false when it does not exist or cannot be read.
        /// </summary>
        public static bool ReadFile(string file, out byte[] bytes)
        {
            bytes = null;
            try
            {
                if (!File.Exists(file))
                    return false;
                bytes = File.ReadAllBytes(file);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the whole file, making its folder first.
        /// </summary>
        public static void WriteFile(string file, byte[] bytes)
        {
            var dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllBytes(file, bytes ?? Array.Empty<byte>());
        }

        public static void WriteFile(string file, string text)
        {
            WriteFile(file, Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// The name without folder and extension: "a/b/c.prefab" gives "c".
        /// </summary>
        public static string GetFileName(string file)
        {
            if (string.IsNullOrEmpty(file))
                return file;
            file = GetPath(file);
            var slash = file.LastIndexOf('/');
            if (slash >= 0)
                file = file.Substring(slash + 1);
            var dot = file.IndexOf('.');
            return dot >= 0 ? file.Substring(0, dot) : file;
        }

        /// <summary>
        /// The path with forward slashes only.
        /// </summary>
        public static string GetPath(string file)
        {
            return string.IsNullOrEmpty(file) ? file : file.Replace('\\', '/');
        }

        /// <summary>
        /// A byte count for people: "512B", "1.5KB", "3.2MB", "1.1GB".
        /// </summary>
        public static string FileSize(long size)
        {
            if (size < 1024)
                return size + "B";
            if (size < 1024 * 1024)
                return (size / 1024f).ToString("0.#") + "KB";
            if (size < 1024L * 1024 * 1024)
                return (size / (1024f * 1024f)).ToString("0.#") + "MB";
            return (size / (1024f * 1024f * 1024f)).ToString("0.#") + "GB";
        }
    }
}
