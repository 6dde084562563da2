/*
 * Produces 64-bit ids and hashes. It packs seconds, district, platform and a counter into one
 * value, and also builds random hex strings or longs, ids with an instance id in their low part,
 * base-31 string hashes and stamp-plus-sequence ids. The string helpers share one static
 * StringBuilder that is cleared at the start of each call. Generate and NextUUID advance static
 * counters, so their results depend on call order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using pure.ticker;

namespace pure.utils.mathTools
{
    public static class GUID
    {
        /// <summary>
        /// Layout used by Generate: seconds in bits 32–59, district in bits 20–31, platform in bits
        /// 12–19 and counter in bits 0–11. Anything wider than its field is cut off.
        /// </summary>
        private const ulong C_MARK_TIME_STAMP = 0x0FFFFFFFF0000000;   // 时间戳
        private const ulong C_MARK_DISTRICT = 0xFFF00000;   // 区
        private const ulong C_MARK_PLAT = 0xFF000;     // 平台
        private const ulong C_MARK_BASE = 0xFFF;  // 基础
        private static uint c_base_id;

        public static ulong Generate()
        {
            return Generate(1, 1);
        }

        public static ulong Generate(uint district, uint platform)
        {
            DateTime org = new DateTime(1970, 1, 1);
            // DateTime.Now is local time, so the seconds include the local offset. After the
            // shift, only their low 28 bits survive the mask.
            ulong timeStamp = ((ulong)(DateTime.Now - org).TotalSeconds << 32) & C_MARK_TIME_STAMP;
            // For example, district 1, platform 1 and counter 5 give low 32 bits of 0x00101005.
            ulong value = (timeStamp
                      | (district << 20) & C_MARK_DISTRICT
                      | (platform << 12) & C_MARK_PLAT
                      | (c_base_id) & C_MARK_BASE);
            // Only the low 12 bits of the counter are used, so the field repeats every 4096 calls.
            ++c_base_id;
            return value;
        }

        public static string GeneratHash64()
        {
            return Generate().ToString("X");
        }

        private static readonly string[] Seeds =
        {
            "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B", "C", "D", "E", "F"
        };

        private static readonly StringBuilder builder = new StringBuilder();
        private static System.Random random = new System.Random();

        public static string GenerateString128()
        {
            builder.Length = 0;
            // Builds 32 random hex digits with a dash before digits 8, 16 and 24, giving four
            // groups of eight and 35 characters in all.
            for (int i = 0; i < 32; ++i)
            {
                int seedIdx = random.Next(0, 16);
                if (i != 0 && i % 8 == 0)
                {
                    builder.Append("-");
                }

                builder.Append(Seeds[seedIdx]);
            }

            return builder.ToString();
        }

        public static long GenerateInt64()
        {
            long value = 0;
            for (int i = 0; i < 16; ++i)
            {
                // Each pass fills one 4-bit slot, so all 64 bits are random and the result may be
                // negative.
                value = ((long)((ulong)random.Next(0, 16) << (i * 4)) | value);
            }

            return value;
        }

        /// <summary>
        /// 根据实例唯一Id生成8字节哈希值
        /// </summary>
        /// <param name="instanceID"></param>
        public static bool GenerateHash64ByInstanceId(int instanceID, ref string id)
        {
            var postfix = instanceID.ToString("X");
            // Leaves id unchanged and returns false when it already ends with instanceID in hex.
            // Otherwise it writes a new id and returns true.
            if (string.IsNullOrEmpty(id) == false && id.EndsWith(postfix))
            {
                return false;
            }

            id = GeneratString64HashByInstanceId(instanceID);
            return true;
        }

        public static string GeneratString64HashByInstanceId(int instanceID)
        {
            builder.Length = 0;
            var postfix = instanceID.ToString("X");
            int prefLen = 8;
            for (int i = 0; i < prefLen; ++i)
            {
                int seedIdx = UnityEngine.Random.Range(0, 16);
                builder.Append(Seeds[seedIdx]);
            }

            // For example, instanceID 255 gives eight random hex digits, a dash, then FF.
            builder.Append("-");
            builder.Append(postfix);
            return builder.ToString();
        }

        /// <summary>
        ///  根据实例唯一Id生成8字节哈希值
        /// </summary>
        /// <param name="instanceId"></param>
        /// 
        /// <param name="id"></param>
        public static bool GenerateHash64ByInstanceId(int instanceId, ref long id)
        {
            // h holds the low 32 bits, and l holds the high 32 bits left in place. id is kept only
            // when its low half equals instanceId and its high half is neither zero nor all ones.
            ulong h = (ulong)(0xFFFFFFFF & id);
            ulong l = (ulong)(unchecked(id & ((long)0xFFFFFFFF << 32)));
            if ((uint)instanceId == h && l != 0 &&
                l != HIGH_MASK)
            {
                return false;
            }

            id = GenerateLong64ByIntanceId(instanceId);
            return true;
        }

        public static long GenerateLong64ByIntanceId(int instanceId)
        {
            ulong high = 0;
            const int prefLen = 8;
            for (int i = 0; i < prefLen; ++i)
            {
                ulong idx = (ulong)UnityEngine.Random.Range(0, 16) << (i * 4);
                high |= idx;
            }

            var low = ((uint)instanceId);
            // The random bits move to the upper half, and the instance id, zero-extended through
            // uint, fills the lower half; this is the layout the check above expects.
            return (long)(high << 32) & ((long)0xFFFFFFFF << 32) | (long)low;
        }

        public static long GetHashCode64(string str)
        {
            long h = 0;
            for (int i = 0; i < str.Length; ++i)
            {
                // Base-31 polynomial that wraps on overflow. For example, "ab" gives 97*31+98 =
                // 3105. A null string throws.
                h = h * 31 + str[i];
            }

            return h;
        }
        
        public static int GetHashCode(string str)
        {
            int h = 0;
            for (int i = 0; i < str.Length; ++i)
            {
                h = h * 31 + str[i];
            }

            return h;
        }
        
        public static int GetHashCode(ICollection<string> list)
        {
            // One accumulator runs across all strings, so {"a","b"} and {"ab"} hash alike, and
            // enumeration order changes the result.
            int h = 0;
            foreach (var str in list)
            {
                for (int i = 0; i < str.Length; ++i)
                {
                    h = h * 31 + str[i];
                }
            }

            return h;
        }

        private const ulong LOW_MASK = 0xFFFFFFFF;
        private const ulong HIGH_MASK = 0xFFFFFFFF00000000;
        static long s_stamp = 0;
        static long s_next_id = 0;
        /// <summary>
        /// 基于时间戳
        /// </summary>
        /// <returns></returns>
        public static long NextUUID()
        {
            long curtamp = SystemTime.timeStamp / 1000;
            if (curtamp > s_stamp) {
                s_stamp = curtamp;
                s_next_id = 0;
            }
            // The stamp fills the upper 32 bits and a sequence fills the low part, restarting at 1
            // whenever the stamp rises. If the stamp stays the same or falls, the old stamp is
            // kept and the sequence keeps counting.
            return (s_stamp << 32) | ++s_next_id;
        }
    }
}
