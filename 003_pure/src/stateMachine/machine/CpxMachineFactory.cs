/*
 * Maps integer type codes to constructors for states, actions and conditions, and to reader
 * callbacks that fill in serialized fields. The static constructor registers the four built-in
 * state kinds. Actions, conditions and extra readers arrive through Register, where a second
 * registration for a code replaces the first only if ScriptVersion reports a higher version for
 * the new type. Loading code creates an object with GetState, GetAction or GetCondition, then
 * calls Read to pass the next child block to the matching reader. The class also relays controller
 * start and stop to optional hooks and resolves codes to readable names for error messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using pure.assetdb;
using pure.refactor.serialize;
using pure.stateMachine.builtin;
using pure.utils.debug;
using pure.utils.json;

namespace pure.stateMachine.machine
{
    public static class CpxMachineFactory
    {
		/// <summary>
		/// A reader receives the child block, the string pool and the target object typed as
		/// CpxCore.
		/// </summary>
		public delegate void CpxReader(IByteReader ba, IList<string> sp, CpxCore cpx);
		public delegate CpxAction NewAction();
		public delegate CpxCondition NewCondition();
		public delegate CpxState NewState();

		private static readonly Dictionary<int, NewCondition> s_condition_factory =
			new Dictionary<int, NewCondition>();

		private static Dictionary<int, NewAction> s_action_factory = new Dictionary<int, NewAction>();
		private static readonly Dictionary<int, NewState> s_state_factory = new Dictionary<int, NewState>();
		/// <summary>
		/// Action, condition and built-in readers share this single table, keyed only by code.
		/// </summary>
		private static readonly Dictionary<int, CpxReader> s_readers = new Dictionary<int, CpxReader>();


		static CpxMachineFactory()
		{
			add_state<CpxState_Action>(MachineKey.kStateAction);
			add_state<CpxState_Machine>(MachineKey.kStateMachine);
			add_state<CpxState_Any>(MachineKey.kStateAny);
			add_state<CpxState_Exit>(MachineKey.kStateExit);
		}

		private static void add_state<T>(int code) where T:CpxState,new()
		{
			s_state_factory.Add(code, () => new T());
		}

		public static void Register(int code, NewAction ni, CpxReader reader)
		{
			// Both factories are invoked once here to learn their concrete types. Example: an
			// existing version 2 and a new version 3 replaces the entry, while equal versions keep
			// the existing one and also skip the reader.
			if (s_action_factory.TryGetValue(code, out NewAction x))
			{
				var A = x().GetType();
				var B = ni().GetType();
				int a = ScriptVersion.Version(A);
				int b = ScriptVersion.Version(B);
				if (a >= b)
					return;
				s_action_factory.Remove(code);
				s_readers.Remove(code);
			}

			if (s_action_factory.ContainsKey(code)) {
				GlobalLogger.Error($"key {code} alreay exist");
			} else {
				s_action_factory.Add(code, ni);
			}

			// A null reader registers only the constructor; Dictionary.Add throws if the code
			// already has a reader.
			if (reader != null)
			{
				s_readers.Add(code, reader);
			}
		}

		public static void Register(int code, NewCondition ni, CpxReader reader)
		{
			if (s_condition_factory.TryGetValue(code, out NewCondition x))
			{
				var A = x().GetType();
				var B = ni().GetType();
				int a = ScriptVersion.Version(A);
				int b = ScriptVersion.Version(B);
				if (a >= b)
					return;
				s_condition_factory.Remove(code);
				s_readers.Remove(code);
			}
			if (s_condition_factory.ContainsKey(code)) {
				GlobalLogger.Error($"key {code} alreay exist");
			} else {
				s_condition_factory.Add(code, ni);
			}

			if (reader != null)
			{
				s_readers.Add(code, reader);
			}
		}

		public static void Register(int type, CpxReader reader)
		{
			if (reader != null)
			{
				s_readers.Add(type, reader);
			}
		}
		
		public static void Read(CpxCore cpx, int code, IByteReader ba, IList<string> sp)
		{
			if (s_readers.TryGetValue(code, out CpxReader reader))
			{
				// The reader sees only the next child block. When no reader exists, that block is
				// not consumed, so the caller's following reads start at it.
				IByteReader cba = ba.ReadChild();
				reader(cba, sp, cpx);
			}
			else
			{
				GlobalLogger.Error($"{cpx} has no reader");
			}
		}
		
		/// <summary>
		/// Each call returns a new instance, or null for an unknown code.
		/// </summary>
		public static CpxAction GetAction(int code)
		{
			if (!s_action_factory.TryGetValue(code, out NewAction ga))
				return null;
			return ga();
		}
		
		public static CpxCondition GetCondition(int code)
		{
			if (!s_condition_factory.TryGetValue(code, out NewCondition gc))
				return null;
			return gc();
		}
		
		public static CpxState GetState(int code)
		{
			if (!s_state_factory.TryGetValue(code, out NewState gc))
			{
				return null;
			}
			return gc();
		}

		public static Action<RpxController> OnControllerInit;
		public static Action<RpxController> OnControllerDispose;

		public static void StartWatch(RpxController runtime)
		{
			OnControllerInit?.Invoke(runtime);
		}
		
		public static void StopWatch(RpxController runtime)
		{
			OnControllerDispose?.Invoke(runtime);
		}
		
		public const string CODE_NAME = "Assets/Res/Data/Source/Machine/machine_code_name.tson";
		
		static Dictionary<int, string> m_codes;
		public static string GetName(int code)
		{
			return get_name(code);
		}
		
		/// <summary>
		/// The name table is built once, on first use, from the JSON file at CODE_NAME. If the file
		/// is missing, the table stays empty and every code maps to "None" plus its number, for
		/// example 42 gives "None42".
		/// </summary>
		private static string get_name(int code)
		{
			if (m_codes == null)
			{
				m_codes = new Dictionary<int, string>();
			
				if (File.Exists(CODE_NAME))
				{
					JsonArray jsonArray = (JsonArray)Json.Parse(File.ReadAllText(CODE_NAME));
					for (int i = 0; i < jsonArray.Count; i++)
					{
						JsonNode o = jsonArray[i];
						int c = (int)o["code"];
						string n = (string)o["componentType"];
						m_codes.Add(c, n);
					}
				}
			}
		
			if (!m_codes.TryGetValue(code, out string name))
			{
				return "None" + code;
			}
		
			return name;
		}

    }
}
