/*
 * Base for every loaded state kind. Each subclass reads its own bytes and hands out a pooled
 * runtime object. This class reads the transition list and answers reachability questions over the
 * transition graph.
 */
using System.Collections.Generic;
using pure.refactor.serialize;
using pure.stateMachine.builtin;
using UnityEngine;

namespace pure.stateMachine.machine
{
	public abstract class CpxState: CpxCore
	{
		public string stateName;
		public bool isDefault;
		public bool isEnter;
		public int priority;
		public int forcastPriority { get; protected set; }
		public CpxMachine parent;
		public CpxTransition[] transitions;
		
		internal abstract RpxState GetRuntime();
		
		/// <summary>
		/// Each subclass releases only runtimes of its own runtime type and ignores any other.
		/// </summary>
		internal abstract void BackPool(RpxState r);
		
		internal abstract void ReadByte(IByteReader bytes, IList<string> stringPool, string srcFile);

		
		protected void ReadTransition(IByteReader bytes, IList<string> stringPool, string file)
		{
			IByteReader child1 = bytes.ReadChild();
			transitions = new CpxTransition[child1.ReadInt()];
			for (int lj = 0, lc = transitions.Length; lj < lc; lj++)
			{
				IByteReader child2 = child1.ReadChild();
				CpxTransition v = new CpxTransition();
				v.ReadByte(child2, stringPool, file);
				transitions[lj] = v;
			}
		}

		
		/// <summary>
		/// Caches CanReach results keyed by target state. Entries are never removed, so transitions
		/// must be paired with their states before the first query.
		/// </summary>
		private readonly Dictionary<CpxState, bool> _reachables = new Dictionary<CpxState, bool>();
		
		/// <summary>
		/// Runs a breadth-first search from this state along transition destinations. Example: with
		/// A→B→C, CanReach(C) from A is true, and the answer is cached so a later call for C
		/// returns at once. After just over 100 expanded states that have transitions, the search
		/// logs an error and records false.
		/// </summary>
		internal bool CanReach(CpxState to)
		{
			if (_reachables.TryGetValue(to, out bool yes))
				return yes;
			HashSet<CpxState> explored = new HashSet<CpxState>();
			Queue<CpxState> queue = new Queue<CpxState>();
			queue.Enqueue(this);
			yes = false;
			int timeout = 0;
			while (queue.Count > 0)
			{
				CpxState current = queue.Dequeue();
				if (current == to)
				{
					yes = true;
					break;
				}

				explored.Add(current);
				CpxTransition[] trans = current.transitions;
				if (trans != null)
				{
					for (int i = 0; i < trans.Length; i++)
					{
						CpxState state = trans[i].destiny;
						if (!explored.Contains(state))
						{
							explored.Add(state);
							queue.Enqueue(state);
						}
					}
				
					if (timeout++ > 100)
					{
						Debug.LogError("dead loops");
						break;
					}
				}
			}

			_reachables.Add(to, yes);
			return yes;
		}

		protected CpxState()
		{
		}

		public static readonly int TEMP_DATA = "cpxstate:stateData".GetHashCode();
		internal class PathSlot
		{
		}
	}
}
