using System;
using System.Text;

namespace pure.utils.debug
{
    /// <summary>
    /// The one log sink of the code: each line goes to the console with its level. The bool overloads
    /// come from script loggers, whose messages are passed through as they are.
    /// </summary>
    public static class GlobalLogger
    {
        static readonly object s_lock = new object();

        static void write(string level, object msg, object context)
        {
            var text = msg == null ? "null" : msg.ToString();
            if (context != null) text = text + " (" + context + ")";
            lock (s_lock)
            {
                var w = level == "E" ? Console.Error : Console.Out;
                w.WriteLine("[" + level + "] " + text);
            }
        }

        public static void Log(object msg) { write("I", msg, null); }

        public static void Log(bool fromScript, string msg) { write("I", msg, null); }

        public static void Warn(object msg) { write("W", msg, null); }

        public static void Warn(object msg, object context) { write("W", msg, context); }

        public static void Warn(bool fromScript, string msg) { write("W", msg, null); }

        public static void Error(object msg) { write("E", msg, null); }

        public static void Error(object msg, object context) { write("E", msg, context); }

        public static void Error(bool fromScript, string msg) { write("E", msg, null); }

        /// <summary>
        /// Flushes what was logged; GameTicker calls it at the end of every frame.
        /// </summary>
        public static void Release()
        {
            Console.Out.Flush();
        }

        /// <summary>
        /// Appends unit count times.
        /// </summary>
        public static void AppendIndent(this StringBuilder sb, int count, string unit = "  ")
        {
            for (var i = 0; i < count; i++)
                sb.Append(unit);
        }
    }
}
