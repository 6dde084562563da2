/*
 * Timed buff that swaps in a personality tree from an asset while attached. It clears the current
 * target when the tree takes over and again when the tree is removed.
 */
using game.ai.entity;
using game.ai.personality;
using pure.assetdb;
using pure.stateMachine;

namespace game.ai.auxliliary
{
	public class AuxBuff_ThinkTree : TimeoutAuxiliary, IAuxBuff
	{
		private readonly string _asset;
		private PersonalityRoot _root;

		public long buffId { get; }
		public ThinkPhase phase { get; }

		public PersonalityRoot tree
		{
			get { return _root; }
		}

		public AuxBuff_ThinkTree(long id, double due, ThinkPhase p, string asset) : base(due)
		{
			buffId = id;
			phase = p;
			_asset = asset;
		}

		protected override void OnEnter()
		{
			// If the asset has no tree, nothing is registered, and exit leaves the target alone.
			if(!TreeFileUtils.TryGet(_asset, out _root))
				return;
			clear_target();
			entity.thinkCollection.Add(this);
		}

		private void clear_target()
		{
			entity.targets.Set(TargetType.Current, null);
		}

		protected override void OnExit()
		{
			if(entity.thinkCollection.Remove(this))
				clear_target();
			base.OnExit();
		}
	}
}
