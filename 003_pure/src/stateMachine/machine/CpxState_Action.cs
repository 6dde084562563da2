/*
 * A state that runs a list of actions. Loading reads the state's own fields through the registered
 * reader, then the actions, each created by code and adding its node count to the tree size, then
 * the transitions. The state also keeps a locked stack of BtWorkData sized to that tree, so
 * runtimes can borrow work data and return it.
 */
using System.Collections.Generic;
using pure.behavior;
using pure.refactor.serialize;
using pure.stateMachine.builtin;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace pure.stateMachine.machine
{
	[Cpx]
	public class CpxState_Action: CpxState
	{
		public bool useStatePriority;
		public int loops;
		public CpxAction[] actions;
		private int _treeSize;
		public int treeSize => _treeSize;

		internal override RpxState GetRuntime()
		{
			return RpxPool<RpxState_Action>.Get().SetSource(this);
		}

		internal override void BackPool(RpxState r)
		{
			if (r is RpxState_Action rs)
				RpxPool<RpxState_Action>.Release(rs);
		}

		private readonly Stack<BtWorkData> _stack = new Stack<BtWorkData>();
		
		public BtWorkData GetWorkData()
		{
			// When the stack is empty, new work data of the current tree size is created.
			lock (_stack)
				return _stack.Count == 0 ? new BtWorkData(_treeSize) : _stack.Pop();
		}

		public void BackWorkData(BtWorkData ele)
		{
			if (ele == null)
				return;
			if (ele.Count != _treeSize)
			{
				throw new System.Exception($"Queue.length {ele.Count} not match the tree's cound all {_treeSize}");
			}
			
			lock (_stack)
			{
				// Only the entry on top of the stack is compared, so a repeated release is caught
				// only when nothing else was returned in between.
				if (_stack.Count > 0 && _stack.Peek() == ele)
				{
					GlobalLogger.Error("Internal error. Trying to destroy object that is already released to pool.");
					return;
				}
				ele.Reset();
				_stack.Push(ele);
			}
		}
		
		internal override void ReadByte(IByteReader bytes, IList<string> stringPool, string file)
		{
			srcFile = file;
			// Priority starts at int.MinValue before the registered reader runs, and the reader
			// may overwrite it.
			priority = int.MinValue;
			uuid = bytes.ReadLong();
			CpxMachineFactory.Read(this, MachineKey.kStateAction, bytes, stringPool);
			read_actions(bytes, stringPool, file);
			ReadTransition(bytes, stringPool, file);
		}

		private void read_actions(IByteReader bytes, IList<string> stringPool, string file)
		{
			IByteReader child1 = bytes.ReadChild();
			int c1 = child1.ReadInt();
			actions = new CpxAction[c1];
			int maxPriority = int.MinValue;
			_treeSize = 0;
			bool isDirty = false;
			for (int j = 0; j < c1; j++)
			{
				IByteReader child2 = child1.ReadChild();
				int code = child2.ReadInt();
				CpxAction node = CpxMachineFactory.GetAction(code);
				// A missing action code leaves a null slot that is removed below; the remaining
				// actions keep their order.
				if (node == null)
				{
					GlobalLogger.Error("action lost " + CpxMachineFactory.GetName(code));
					isDirty = true;
				}
				else
				{
					node.ReadByte(this, code, child2, stringPool, file, ref _treeSize, 0);
					maxPriority = Mathf.Max(maxPriority, node.priority);
					actions[j] = node;
				}
			}

			if (isDirty)
			{
				using (var rt = new RecycleListVO<CpxAction>())
				{
					var list = rt.list;
					foreach (var a in actions)
					{
						if (a != null)
						{
							list.Add(a);
						}
					}

					actions = list.ToArray();
				}
			}

			// forcastPriority is the state's own priority when useStatePriority is set, and
			// otherwise the highest action priority, which is int.MinValue when no action loaded.
			this.forcastPriority = useStatePriority ? priority : maxPriority;
		}
	}
}
