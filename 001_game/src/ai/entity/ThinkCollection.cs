using System.Collections.Generic;
using game.ai.auxliliary;
using game.ai.personality;
using game.ai.personality.actions;
using game.ai.personality.message;
using game.ai.personality.task;
using game.mono.ai;
using pure.stateMachine;

namespace game.ai.entity
{
	/// <summary>
	/// The personality trees of an entity per think phase. A think-tree buff overrides its phase
	/// while attached (the latest first). The messages seen since the last Reset are kept and handed
	/// to every think pass, so a think that runs over several ticks still reads the earlier ones.
	/// </summary>
	public class ThinkCollection : IAuxiliary
	{
		private IModelEntity _entity;
		private readonly Dictionary<ThinkPhase, PersonalityRoot> _trees =
			new Dictionary<ThinkPhase, PersonalityRoot>(new ThinkPhaseComparer());
		private readonly List<AuxBuff_ThinkTree> _buffs = new List<AuxBuff_ThinkTree>();
		private readonly List<MessageEvent> _messages = new List<MessageEvent>();

		void IAuxiliary.SetEntity(IEntity entity)
		{
			_entity = (IModelEntity) entity;
		}

		void IAuxiliary.Enter()
		{
		}

		void IAuxiliary.Exit()
		{
			_buffs.Clear();
			_messages.Clear();
		}

		/// <summary>
		/// Replaces the tree of a phase; a source without a tree removes it.
		/// </summary>
		public void Change(ThinkPhase phase, TreeSource<PersonalityRoot> source)
		{
			var root = source ? source.GetControl() : null;
			if (root == null)
				_trees.Remove(phase);
			else
				_trees[phase] = root;
		}

		public void Add(AuxBuff_ThinkTree buff)
		{
			_buffs.Add(buff);
		}

		/// <summary>
		/// True when the buff was overriding a phase here.
		/// </summary>
		public bool Remove(AuxBuff_ThinkTree buff)
		{
			return _buffs.Remove(buff);
		}

		public bool Contains(ThinkPhase phase)
		{
			return get_tree(phase) != null;
		}

		/// <summary>
		/// Runs the phase's tree once and returns the task it chose, or null when it chose none or
		/// the phase has no tree.
		/// </summary>
		public NpcTask Think(ThinkPhase phase, double now)
		{
			var root = get_tree(phase);
			if (root == null || _entity == null) return null;
			MessageManager.PushAllTo(_messages);
			var vo = new ThinkVO
			{
				self = _entity,
				messages = _messages,
				now = now
			};
			return root.Update(ref vo);
		}

		/// <summary>
		/// Forgets the messages kept for earlier thinks.
		/// </summary>
		public void Reset()
		{
			_messages.Clear();
		}

		private PersonalityRoot get_tree(ThinkPhase phase)
		{
			for (var i = _buffs.Count - 1; i >= 0; i--)
			{
				var b = _buffs[i];
				if (b.phase == phase && b.tree != null)
					return b.tree;
			}

			return _trees.TryGetValue(phase, out var t) ? t : null;
		}
	}
}
