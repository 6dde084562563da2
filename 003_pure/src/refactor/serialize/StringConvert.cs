/*
 * Wraps one shared UTF-8 encoding to turn strings into bytes and to decode byte ranges back into
 * strings, from either managed arrays or raw pointers.
 */
using System.Text;
using UnityEngine;

namespace pure.refactor.serialize {
    public static class StringConvert {
        static Encoding codePage = System.Text.Encoding.UTF8;
        public static byte[] GetByte(this string temp) {
            // A null string gives null rather than an exception.
            if (temp != null)
                return codePage.GetBytes(temp);
            return null;
        }

        public static string GetString(byte[] buffer, int index, int len) {
            return codePage.GetString(buffer, index, len);
        }

        public static unsafe string GetString(byte* buf, int len) {
            return codePage.GetString(buf, len);
        }
    }
}
