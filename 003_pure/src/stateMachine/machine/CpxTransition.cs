/*
 * A directed edge between two states, with a list of conditions. Loading stores the ids of both
 * endpoints, which PairSourceAndDestiny later resolves to state objects through a lookup table,
 * and then reads the reader fields and the conditions. IsValidate combines the conditions with Or
 * or And. It can also check the parameters: those that are neither marked through
 * MarkCheckParameter nor of Trigger type are compared with their default values.
 */
using System;
using System.Collections.Generic;
using pure.refactor.serialize;
using pure.stateMachine.builtin;
using pure.utils.memory;

namespace pure.stateMachine.machine
{
	[Cpx]
	public class CpxTransition : CpxCore
	{
		/// <summary>
		/// These are flags, so values can be combined; Enter | End is 5.
		/// </summary>
		[Flags]
		public enum CheckMode
		{
			Enter = 1 << 0,
			Run = 1 << 1,
			End = 1 << 2,
		}
		
		public enum SelectMode
		{
			Or, 
			And,
		}

		public CpxState source;
		public CpxState destiny;
		public CpxCondition[] conditions;
		public long pairSourceId;
		public long pairDestinyId;
		
		public SelectMode selectMode;
		
		// 内部使用 系统附加的参数检测
		// use parameter whick value is 'defaultValue' to check when it is checking conditions
		public bool useDefaultParameter;
		public bool canTransferToSelf;
		public bool onewayLock;
		
		public CheckMode checkMode;
		public int priority;
	
		public bool force;
	
		public CpxController control;

		internal void ReadByte(IByteReader bytes, IList<string> stringPool, string file)
		{
			uuid = bytes.ReadLong();
			srcFile = file;
			pairSourceId = bytes.ReadLong();
			pairDestinyId = bytes.ReadLong();
			
			CpxMachineFactory.Read(this, MachineKey.kTransition, bytes, stringPool);

			// Unlike for states, the condition count sits directly in this block, and each
			// condition has its own child block.
			int c = bytes.ReadInt();
			conditions = new CpxCondition[c];
			bool hasError = false;
			for (int j = 0; j < c; j++)
			{
				IByteReader child1 = bytes.ReadChild();
				int code = child1.ReadInt();
				CpxCondition sub = CpxMachineFactory.GetCondition(code);
				// An unknown code logs an error and leaves a null slot, which is compacted away
				// below, so conditions can end up shorter than the count read.
				if (sub == null)
				{
					pure.utils.debug.GlobalLogger.Error("No condition found at " + CpxMachineFactory.GetName(code));
					hasError = true;
					continue;
				}
				// The back link is set before reading, so it is already in place while the
				// condition reads itself.
				sub.transiton = this;
				sub.ReadByte(code, child1, stringPool, file);
				conditions[j] = sub;
			}

			if (hasError)
			{
				using (var rl = new RecycleListVO<CpxCondition>())
				{
					var list = rl.list;
					foreach (var a in conditions)
					{
						if (a != null)
							list.Add(a);
					}

					conditions = list.ToArray();
				}
			}
		}

		#region condition
		
		/// <summary>
		/// Uuids of parameters that conditions already test; these are left out of the
		/// default-value checks.
		/// </summary>
		private readonly HashSet<long> _checked = new HashSet<long>();
		
		internal void MarkCheckParameter(long parameterId)
		{
			_checked.Add(parameterId);
		}

		internal void PairSourceAndDestiny(Dictionary<long, CpxState> stateHash)
		{
			stateHash.TryGetValue(pairSourceId, out source);
			stateHash.TryGetValue(pairDestinyId, out destiny);
			// A missing endpoint is only logged, and the unresolved field stays null.
			if (source == null || destiny == null)
			{
				pure.utils.debug.GlobalLogger.Error("[Error CpxTransition: " + uuid + "] source or destiny lost");
			}
		}
		
		private bool is_checked(CpxParameter p)
		{
			return _checked.Contains(p.uuid);
		}

		public bool IsValidate(in TransitionContext cxt)
		{
			bool isValidate;
			switch (selectMode)
			{
				case SelectMode.Or:
					isValidate = check_or(in cxt);
					break;
				case SelectMode.And:
					isValidate = check_and(in cxt);
					break;
				// Any other mode value never passes.
				default:
					isValidate = false;
					break;
			}
			
			return isValidate;
		}

		/// <summary>
		/// Every condition must pass. With useDefaultParameter, every unmarked non-trigger
		/// parameter must also equal its default. An empty condition list passes unless that
		/// default check fails.
		/// </summary>
		private bool check_and(in TransitionContext ctx)
		{
			int c = conditions.Length;
			for (int i = 0; i < c; i++)
			{
				if (!conditions[i].IsValidate(in ctx))
					return false;
			}
		
			if (useDefaultParameter && !is_all_parameter_default(in ctx))
			{
				return false;
			}
		
			return true;
		}

		/// <summary>
		/// Passes at the first condition that passes. Failing that, with useDefaultParameter it
		/// passes when any unmarked non-trigger parameter equals its default. Example: no
		/// conditions and no such parameter at its default gives false.
		/// </summary>
		private bool check_or(in TransitionContext ctx)
		{
			int len = conditions.Length;
			for (int i = 0; i < len; i++)
			{
				if (conditions[i].IsValidate(in ctx))
					return true;
			}

			if (useDefaultParameter && has_parameter_is_default(in ctx))
			{
				return true;
			}

			return false;
		}

		private bool is_all_parameter_default(in TransitionContext ctx)
		{
			RpxController runner = ctx.control;
			CpxParameter[] parameters = runner.source.parameters;
			RpxParameter p = runner.GetParam();
			for (int i = 0; i < parameters.Length; i++)
			{
				CpxParameter m = parameters[i];
				if (m.type != CpxParameterType.Trigger && !is_checked(m))
				{
					// Float equality is exact, so a value of 0.0001 against a default of 0 counts
					// as changed.
					if (!p.GetFloat(m.nameHash).Equals(m.defaultValue))
						return false;
				}
			}
			return true;
		}

		private bool has_parameter_is_default(in TransitionContext ctx)
		{
			RpxController runner = ctx.control;
			CpxParameter[] parameters = runner.source.parameters;
			RpxParameter p = runner.GetParam();
			for (int i = 0; i < parameters.Length; i++)
			{
				CpxParameter m = parameters[i];
				if (m.type != CpxParameterType.Trigger && !is_checked(m))
				{
					if (p.GetFloat(m.nameHash).Equals(m.defaultValue))
						return true;
				}
			}

			return false;
		}
		
		#endregion
	}
}
