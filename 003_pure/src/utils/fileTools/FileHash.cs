/*
 * Computes MD5, SHA-1 and CRC-32 digests of files, byte arrays or UTF-8 strings, rendering each
 * digest as a lowercase hex string. Every path passes the raw digest to hash_to_string, which
 * writes into either a caller-supplied StringBuilder or one shared static builder. The file
 * variants return an empty string when the file does not exist. Crc32 plugs a table-driven CRC
 * into HashAlgorithm so that ComputeHash can stream a file through it.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace pure.utils.fileTools
{
    public static class FileHash
    {
        /// <summary>
        /// Each byte becomes two lowercase hex digits, so 0x0A becomes "0a" and a 16-byte MD5
        /// digest yields 32 characters. A null builder means the single static builder is used,
        /// shared by every such call.
        /// </summary>
        public static string hash_to_string(byte[] buffer, StringBuilder builder)
        { 
            builder = builder ?? s_default_builder;
            
            // Clearing first lets a reused builder start empty, discarding whatever it held.
            builder.Length = 0;
            for (int i = 0; i < buffer.Length; i++)
                builder.AppendFormat("{0:x2}", buffer[i]);
                
            return builder.ToString();
        }
        
        
        public static string ComputeFileMD5(string file)
        {
            return ComputeFileMD5(file, null);
        }
        
        public static string ComputeFileMD5(string file, StringBuilder builder)
        {
            string hash = string.Empty;
            
            // A missing file yields string.Empty instead of an exception; other I/O failures still
            // throw from the FileStream.
            if(File.Exists(file))
            {
                using(FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    HashAlgorithm hasher = MD5.Create();
                    byte[] buffer = hasher.ComputeHash(stream);
                    hasher.Clear();
                    hash = hash_to_string(buffer, builder);
                }
            }
            
            return hash;
        }
        
        
        
        
        public static string ComputeMD5(byte[] stream)
        {
            HashAlgorithm hasher = MD5.Create();
            byte[] buffer = hasher.ComputeHash(stream);
            hasher.Clear();

            return hash_to_string(buffer, null);
        }
        
        public static string ComputeMD5(string str)
        { 
            // The text is hashed as its UTF-8 bytes, so the result equals ComputeMD5 applied to
            // Encoding.UTF8.GetBytes of the same string.
            byte[] buff = Encoding.UTF8.GetBytes(str);
            HashAlgorithm hasher = MD5.Create();
            byte[] buffer = hasher.ComputeHash(buff);            
            return hash_to_string(buffer, null) ;
        }
        
        public static string CompteCRC32(string file)
        {
            return CompteCRC32(file, null);
        }
        
        
        /// <summary>
        /// Crc32 emits four bytes, so a present file yields 8 hex characters.
        /// </summary>
        public static string CompteCRC32(string file, StringBuilder builder)
        {
            string hash = string.Empty;
            
            if(File.Exists(file))
            {
                using(FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    Crc32 hasher = new Crc32();
                    byte[] buffer = hasher.ComputeHash(stream);
                    hasher.Clear();
                    hash = hash_to_string(buffer, builder);
                }
            }
            
            return hash;
        }
        
        public static string CompteSHA1(string file)
        {
            return CompteSHA1(file, null);
        }
        
        
        /// <summary>
        /// SHA-1 gives 20 bytes, so a present file yields 40 hex characters.
        /// </summary>
        public static string CompteSHA1(string file, StringBuilder builder)
        {
            string hash = string.Empty;
            
            if(File.Exists(file))
            {
                using(FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    HashAlgorithm hasher = SHA1.Create();
                    byte[] buffer = hasher.ComputeHash(stream);
                    hasher.Clear();
                    hash = hash_to_string(buffer, builder);
                }
            }
            
            return hash;
        }
        
 
        private static StringBuilder s_default_builder = new StringBuilder();
        
        public class Crc32 : HashAlgorithm
        {
            public const uint DEFAULT_POLYNOMIAL = 0xEDB88320;
            public const uint DEFAULT_SEED = 0xffffffff;
            
            /// <summary>
            /// Cache for the default polynomial's table, built on first use. Any other polynomial
            /// gets a freshly built table on every call.
            /// </summary>
            static uint[] defaultTable;

            static uint[] InitializeTable(uint polynomial)
            {
                if (polynomial == DEFAULT_POLYNOMIAL && defaultTable != null)
                    return defaultTable;

                uint[] table = new uint[256];

                // For each of the 256 byte values, shift right eight times, XOR-ing in the
                // polynomial whenever the bit shifted out is 1. For example, i = 0 never XORs, so
                // table[0] is 0.
                for (uint i = 0; i < 256; i++)
                {
                    uint v = i;
                    for (uint j = 0; j < 8; j++)
                    {
                        v = ((v & 1) != 1) ? (v >> 1) : ((v >> 1) ^ polynomial);
                    }
                    table[i] = v;
                }

                if (polynomial == DEFAULT_POLYNOMIAL)
                    defaultTable = table;

                return table;
            }

            static uint CaculateHash(uint[] table, uint seed, byte[] buffer, int start, int size)
            {
                uint hash = seed;
                for (var i = start; i < start + size; i++)
                {
                    // Because & binds tighter than ^, the index is buffer[i] ^ (hash & 0xff). The
                    // input byte is mixed with the low byte of the running value, and the selected
                    // entry is XORed into the value shifted down one byte.
                    hash = (hash >> 8) ^ table[buffer[i] ^ hash & 0xff];
                }
                return hash;
            }

            uint[] _tabel;
            uint _seed;
            uint _hash;

            public Crc32()
            {
                _tabel = InitializeTable(DEFAULT_POLYNOMIAL);
                _seed = DEFAULT_SEED;
                // Setting the running value to the seed lets each ComputeHash run start fresh.
                Initialize();
            }

            public Crc32(uint polynomial, uint seed)
            {
                _tabel = InitializeTable(polynomial);
                _seed = seed;
                Initialize();
            }

            public override void Initialize()
            {
                _hash = _seed;
            }

            protected override void HashCore(byte[] buffer, int ibStart, int cbSize)
            {
                // Called once per chunk when streaming; each call continues from the running
                // value, so chunked and whole-buffer input give the same result.
                _hash = CaculateHash(_tabel, _hash, buffer, ibStart, cbSize);
            }

            protected override byte[] HashFinal()
            {
                // The running value is inverted, then written most-significant byte first, so its
                // hex reads like the uint in hex. For empty input with the default seed,
                // ~0xffffffff = 0 gives "00000000".
                return HashValue = Uint32ToBigEndianByts(~_hash);
            }

            byte[] Uint32ToBigEndianByts(uint x)
            {
                var buffers = new byte[]
                {
                    (byte) ((x >> 24) & 0xff),
                    (byte) ((x >> 16) & 0xff),
                    (byte) ((x >> 8) & 0xff),
                    (byte) (x & 0xff)
                };

                return buffers;
            }

            
            public static uint Compute(byte[] buffer)
            {
                // Same computation as the instance path, returned as a uint instead of bytes; an
                // empty buffer returns 0.
                return ~CaculateHash(InitializeTable(DEFAULT_POLYNOMIAL), DEFAULT_SEED, buffer, 0, buffer.Length);
            }

            public static uint Compute(uint seed, byte[] buffer)
            {
                // The seed is used directly as the starting register value, with no inversion
                // applied to it.
                return ~CaculateHash(InitializeTable(DEFAULT_POLYNOMIAL), seed, buffer, 0, buffer.Length);
            }

            public static uint Compute(uint polynomial, uint seed, byte[] buffer)
            {
                return ~CaculateHash(InitializeTable(polynomial), seed, buffer, 0, buffer.Length);
            }
        }

    }
}
