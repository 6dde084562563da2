/*
 * Collects error, exception and assert log messages and stores each with its time, a type code and
 * a scene description. It writes them to an hourly log file, passes them as JSON to a Lua
 * function, or both. Unity's threaded log hook raises the shared static event, which calls on_log
 * on every enabled instance. on_log filters the message, then either hands it to hotfixCallback or
 * queues it under a lock. On the main thread it also schedules a coroutine that flushes one frame
 * later. Repeats of the same message, scene and stack are capped at maxSameCount, and OnDisable
 * flushes whatever is still queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using pure.lua;
using pure.ticker;
using pure.utils.fileTools;
using pure.utils.json;
using pure.utils.memory;
using pure.utils.task;
using XLua;
using Object = System.Object;

namespace pure.scene
{
	public abstract class ExceptionHandler_Dll : MonoBehaviour
	{
		public static GetSceneInfoCallback sceneInfoRetriever;
		public static HotfixExceptionCallback hotfixCallback;

		[Flags]
		public enum LogStorage
		{
			File = 1 << 0,
			Lua = 1 << 1,
		}

		public LogStorage logStorage = LogStorage.File;
		public int maxSameCount = 100;
		public string[] ignores = new string[]{};

		/// <summary>
		/// The add accessor removes the handler before adding it, so subscribing the same delegate
		/// twice still leaves only one copy in the invocation list.
		/// </summary>
		public static event Application.LogCallback logCallback
		{
			add
			{
				s_logcallback -= value;
				s_logcallback += value;
			}
			remove => s_logcallback -= value;
		}

		public static void InvokeLog(string content, string stack, LogType type)
		{
			s_logcallback?.Invoke(content, stack, type);
		}

		private static readonly StringBuilder s_builder = new StringBuilder();
		private static readonly StringBuilder s_tools = new StringBuilder();
		private static readonly JsonArray s_lualog = new JsonArray();
		private static event Application.LogCallback s_logcallback;

		private Coroutine _delay;
		private Queue<Slot> _queue = new Queue<Slot>();
		private readonly Dictionary<string, int> _history = new Dictionary<string, int>();
		private LuaFunction _push_to_lua;

		/// <summary>
		/// Fetches push_log from the Lua module error_center only when Lua storage is on and the
		/// Lua state exists and is not disposed. Until the lookup succeeds, every flush tries
		/// again.
		/// </summary>
		private void ensure_lua()
		{
			var storage = logStorage;
			if ((storage & LogStorage.Lua) != 0 && _push_to_lua == false)
			{
				var lua = LuaManager.luaState;
				if (lua != null && lua.disposed == false)
				{
					var table = LuaManager.Require<LuaTable>("error_center");
					_push_to_lua = table.Get<LuaFunction>("push_log");
				}
			}
		}

		protected void Awake()
		{
			// A logStorage of zero means nothing would be stored, so the log hooks are not
			// registered at all.
			if (logStorage != 0)
			{
				// This hook can fire on any thread, which is why on_log locks the queue and only
				// starts the coroutine on the main thread.
				Application.logMessageReceivedThreaded += InvokeLog;
				logCallback += on_log;
			}
		}

		protected void OnDestroy()
		{
			Application.logMessageReceivedThreaded -= InvokeLog;
			logCallback -= on_log;
		}

		/// <summary>
		/// Uses a plain substring match, so an empty string in ignores matches every message. Empty
		/// or null content also counts as ignorable.
		/// </summary>
		private bool ignoreable(string content)
		{
			if (string.IsNullOrEmpty(content))
			{
				return true;
			}

			foreach (var ignore in ignores)
			{
				if (content.Contains(ignore))
				{
					return true;
				}
			}
			
			return false;
		}

		private void on_log(string condition, string trackBack, LogType type)
		{
			if (string.IsNullOrEmpty(condition))
			{
				return;
			}
			if (type != LogType.Error && type != LogType.Exception && type != LogType.Assert)
			{
				return;
			}
			if (ignoreable(condition))
			{
				return;
			}
			
			// When hotfixCallback is set it replaces the queueing path completely: nothing is
			// written to the file or sent to Lua.
			if (hotfixCallback != null)
			{
				hotfixCallback(condition, trackBack, type);
				return;
			}

			lock (_queue)
			{
				// Type codes stored in the record are 3 for Assert, 2 for Error and 4 for
				// Exception, the only other type that gets past the filter above.
				var typing = type == LogType.Assert ? 3 : type == LogType.Error ? 2 : 4;
				_queue.Enqueue(new Slot {time = SystemTime.timeStamp, type = typing, message = condition, stackTrace = trackBack, scene = fetch_scene_info()});
			}

			// Entries queued from worker threads wait until an error on the main thread or
			// OnDisable flushes them. The _delay check keeps it to one pending coroutine.
			if (ThreadSystem.isMainThread && _delay == null)
			{
				_delay = StartCoroutine(handle_error());
			}
		}

		private IEnumerator handle_error()
		{
			// Waiting one frame lets every error raised in that frame go out in a single batch and
			// a single file append.
			yield return null;
			_delay = null;

			flush_queue();
		}

		private static string fetch_scene_info()
		{
			if (sceneInfoRetriever == null)
			{
				return "<no scene info>";
			}
			
			return sceneInfoRetriever.Invoke();
		}

		/// <summary>
		/// Both builders and the JSON array are static and so shared by all instances. The repeat
		/// key is the slot's message, scene and stack, without time or type. For example, with
		/// maxSameCount 100 the 101st identical error is counted but neither written nor sent.
		/// _history is never cleared, so the cap lasts for the component's lifetime.
		/// </summary>
		private void flush_queue()
		{
			lock (_queue)
			{
				if (_queue.Count == 0)
				{
					return;
				}

				s_builder.Clear();
				s_lualog.Clear();
				
				ensure_lua();
				
				while (_queue.Count > 0)
				{
					var slot = _queue.Dequeue();
					var content = slot.content(s_tools);
					
					// stat message only
					if (_history.TryGetValue(content, out var n))
					{
						_history[content] = n + 1;
					}
					else
					{
						_history[content] = 1;
					}
					
					if (_history[content] <= maxSameCount)
					{
						if ((logStorage & LogStorage.File) != 0)
						{
							slot.tobuffer(s_builder);
							s_builder.AppendLine("-------------------------------------");
						}
						if (_push_to_lua)
						{
							s_lualog.Add(slot.ToJson());
						}
					}
				}

				if (s_builder.Length > 0)
				{
					write_file(s_builder.ToString());
				}
				if (s_lualog.Count > 0 && _push_to_lua)
				{
					_push_to_lua.Action(JsonLua.ToLua(s_lualog));
				}

				s_builder.Clear();
				s_lualog.Clear();
			}
		}

		/// <summary>
		/// Picks one file per local hour under error/ in the persistent runtime path. Appending
		/// means every flush in the same hour lands in the same file.
		/// </summary>
		private static void write_file(string content)
		{
			var date = DateTime.Now.ToString("yyyy_MM_dd HH");
			var file = FileTools.persistentRuntimePath + "/error/" + date + ".log";
			var dir = Path.GetDirectoryName(file);
			if (!string.IsNullOrEmpty(dir))
			{
				if (!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}
				File.AppendAllText(file, content);
			}
		}

		/// <summary>
		/// Flushes pending entries before stopping the coroutine, then clears _delay so a new
		/// coroutine can be scheduled after the component is enabled again.
		/// </summary>
		protected void OnDisable()
		{
			flush_queue();
			StopAllCoroutines();
			_delay = null;
		}

		private class Slot
		{
			internal string message;
			internal string stackTrace;
			internal string scene;
			internal long time;
			internal int type;

			/// <summary>
			/// Builds the repeat key in the shared s_tools builder, which it clears first; the time
			/// is left out so identical errors collapse into one key.
			/// </summary>
			internal string content(StringBuilder sb)
			{
				sb.Clear();
				sb.AppendLine("[message]: " + message);
				sb.AppendLine("[scene]: " + scene);
				sb.AppendLine("[stack trace]: " + stackTrace);
				return sb.ToString();
			}

			internal void tobuffer(StringBuilder sb)
			{
				var dateTime = SystemTime.FromStamp(time);
				sb.AppendLine("[time]: " + dateTime.ToString(CultureInfo.InvariantCulture));
				sb.AppendLine($"[type]: {type}");
				sb.AppendLine("[message]: " + message);
				sb.AppendLine("[scene]: " + scene);
				sb.AppendLine("[stack trace]: " + stackTrace);
			}

			internal JsonObject ToJson()
			{
				return new JsonObject
				{
					["message"] = message,
					["type"] = type,
					["scene"] = scene,
					["stackTrace"] = stackTrace,
					["time"] = time
				};
			}
		}
	}
}
