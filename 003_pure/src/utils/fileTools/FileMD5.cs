/*
 * Computes a file's MD5 by reading it in 4096-byte chunks, exposing progress through done and
 * total and setting isDone, plus error on failure, when the run ends. Calculate returns the
 * lowercase hex digest, or an empty string if the file is missing. CalcHash converts the raw
 * digest into a HashCode, or returns the default value when the file is missing.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using pure.utils.debug;
using pure.utils.mathTools;

namespace pure.utils.fileTools
{
    public class FileMD5
    {
        private readonly string _file;
        public bool isDone { get; private set; }
        public bool error { get; private set; }
        public long done { get; private set; }
        public long total { get; private set; }

        public FileMD5(string file)
        {
            _file = file;
        }

        public string Calculate()
        {
            var hash = hash_file();
            if (hash != null)
            {
                return FileHash.hash_to_string(hash, new StringBuilder());
            }

            return string.Empty;
        }

        byte[] hash_file()
        {
            if (!File.Exists(_file))
            {
                // A missing file sets isDone and error together and returns null, which both
                // public methods check for.
                isDone               = true;
                error                = true;
                GlobalLogger.Error($"{_file} not exit");
                return null;
            }

            var buffer = new byte[4096];
            using (var md5 = MD5.Create())
            {
                using (var stream = new FileStream(_file, FileMode.Open, FileAccess.Read))
                {
                    // total is set before reading so done/total can be polled as progress; for a
                    // 10000-byte file, done reaches 8192 after two full reads.
                    total = stream.Length;
                    stream.Seek(0, SeekOrigin.Begin);
                    while (true)
                    {
                        int size = stream.Read(buffer, 0, buffer.Length);
                        // A zero-byte read signals end of file and ends the loop.
                        if (size == 0) break;
                        md5.TransformBlock(buffer, 0, size, null, 0);
                        done += size;
                    }

                    // An empty final block completes the digest after all data has passed through
                    // TransformBlock; md5.Hash is only valid after this call.
                    md5.TransformFinalBlock(buffer, 0, 0);
                    isDone = true;

                    return md5.Hash;
                }
            }
        }

        public HashCode CalcHash()
        {
            var hash = hash_file();
            if (hash == null)
            {
                return default(HashCode);
            }

            return (HashCode)hash;
        }
    }
}
