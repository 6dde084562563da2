/*
 * Times and logs the nested startup steps. Push opens an EntryStep that starts a stopwatch and
 * logs a Start line, and Pop stops it and logs the elapsed milliseconds. A shared counter tracks
 * open steps, and when it returns to zero the text gathered under FULLINFO is logged, optionally
 * written to a file and cleared. Which outputs happen depends on the flags in policy.
 */
using System;
using System.Diagnostics;
using System.Text;
using pure.assetdb;
using pure.utils.debug;
using pure.utils.fileTools;
using pure.utils.memory;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace game.entry {
    /// <summary>
    /// 入口工作的跟踪
    /// </summary>
    public static class EntryMonitor {
        private const int INDENT_WIDTH = 4;
        /// <summary>
        /// Flags read on every call: PRINT or FULLINFO enables step tracking, LOGGER gates Debug
        /// output, FILE the log file and MEMORY the memory sample on stop lines.
        /// </summary>
        public static EntryLogPolicy policy;
        private const EntryLogPolicy s_queue_log = EntryLogPolicy.PRINT | EntryLogPolicy.FULLINFO;

        /// <summary>
        /// Every line printed under PRINT or FULLINFO goes through here, so nothing reaches the
        /// Unity console unless LOGGER is also set.
        /// </summary>
        public static void Log(string msg, UnityEngine.Object context = null) {
            if((policy & EntryLogPolicy.LOGGER) != 0)
                Debug.Log(msg, context);
        }

        /// <summary>
        /// Number of pushed steps not yet popped; when it reaches zero, one queue of entries ends.
        /// </summary>
        private static int s_count;

        public static void Clear() {
            s_fullinfo.Clear();
            s_count = 0;
        }

        internal static object Push(object context, string message = null) {
            // With neither PRINT nor FULLINFO set, no step is created and null is returned, which
            // EntryPrint then skips on dispose.
            if((s_queue_log & policy) == 0)
                return null;

            if(string.IsNullOrEmpty(message))
                message = string.Empty;

            // Indent comes from the context when it is an ITreeTask, such as a GameTask, and is 0
            // for any other object.
            int indent = 0;
            ITreeTask tt = context as ITreeTask;
            if(tt != null)
                indent = tt.indent;
            
            object o = new EntryStep() {
                context = context,
                message = message,
                indent = indent
            }.Start();

            ++s_count;
            return o;
        }

        private static void write_log(string str) {
            if((policy & EntryLogPolicy.FILE) != 0)
                FileTools.WriteFile(FileTools.persistentCachePath + "/game_login.log", str);
        }

        /// <summary>
        /// Acts only once the last open step has been popped, so nested steps are flushed together
        /// as one block.
        /// </summary>
        private static void close_queue() {
            if(s_count == 0) {
                if((policy & EntryLogPolicy.FULLINFO) != 0) {
                    string msg = s_fullinfo.ToString();
                    Log(msg);
                    write_log(msg);
                }

                s_fullinfo.Clear();
            }
        }

        private static readonly StringBuilder s_fullinfo = new StringBuilder();

        private class EntryStep {
            internal string message;
            internal object context;
            internal int indent;
            private static readonly StringBuilder h_builder = new StringBuilder();

            private Stopwatch _watcher;

            internal EntryStep Start() {
                _watcher = new Stopwatch();
                _watcher.Start();

                string msg = stringfy(" Start ", true);
                if((policy & EntryLogPolicy.PRINT) != 0)
                    Log(msg);
                if((policy & EntryLogPolicy.FULLINFO) != 0)
                    s_fullinfo.AppendLine(msg);
                return this;
            }

            internal void Stop() {
                _watcher.Stop();

                string extra = String.Format(" Stop, Cost :{0}", _watcher.ElapsedMilliseconds);

                string msg = stringfy(extra, false);
                if((policy & EntryLogPolicy.PRINT) != 0)
                    Log(msg);
                if((policy & EntryLogPolicy.FULLINFO) != 0)
                    s_fullinfo.AppendLine(msg);
            }

            private string stringfy(string extra, bool start) {
                h_builder.Clear();
                h_builder.Append("|");
                // Example: indent 2 gives a bar plus 8 spaces, then the context type name in
                // brackets and the Start or Stop text, with any message on the next line at the
                // same indent.
                if(indent > 0)
                    GlobalLogger.AppendIndent(h_builder, indent * INDENT_WIDTH, " ");

                h_builder.Append("[" + context.GetType().Name + "] ");
                h_builder.Append(extra);
                if(!string.IsNullOrEmpty(message)) {
                    h_builder.AppendLine();
                    if(indent > 0)
                        GlobalLogger.AppendIndent(h_builder, indent * INDENT_WIDTH, " ");
                    h_builder.AppendLine(message);
                }

                if(!start && (policy & EntryLogPolicy.MEMORY) != 0)
                    MemProfile.SampleMemory(h_builder, indent);

                return h_builder.ToString();
            }
        }

        public static void Pop(object o) {
            if((s_queue_log & policy) != 0) {
                // The count is lowered under the same flag test Push uses to raise it, which keeps
                // the two balanced.
                --s_count;
                EntryStep entry = o as EntryStep;
                if(entry != null)
                    entry.Stop();

                if(s_count == 0)
                    close_queue();
            }
        }
    }
}
