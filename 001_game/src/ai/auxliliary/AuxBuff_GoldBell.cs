/*
 * Timed hit-proof buff that blocks attackers standing within its sight data and counts each
 * blocked hit. It registers with the entity's hit-proof collection on enter. When the count
 * reaches maxHit it swaps its model for the dead prefab and waits deadTime. It then removes the
 * buff through the bridge and detaches itself. Its settings come from a Lua table with sight,
 * maxHit, prefab, deadPrefab and deadTime fields.
 */
using game.ai.entity;
using game.ai.machine.vo;
using game.lua;
using game.mono.range;
using pure.assetdb;
using pure.stateMachine;
using pure.utils.memory;
using UnityEngine;
using XLua;

namespace game.ai.auxliliary
{
	public class AuxBuff_GoldBell : TimeoutAuxiliary, IAuxBuff, IHitProof
	{
		private GameObject _model;
		private SightData _sight;
		private readonly int _maxHit;
		private int _cntHit;
		private readonly string _deadPrefab;
		private readonly float _deadTime;
		private bool _dead;
		private double _deadDue;

		public long buffId { get; }
		public IModelEntity self { get { return entity; } }
		public bool temp { get { return false; } }
		public AuxBuff_GoldBell(long id, double due, LuaTable tb) : base(due)
		{
			buffId = id;
			_sight = tb.Get<SightData>("sight");
			_maxHit = tb.Get<int>("maxHit");
			var prefab = tb.Get<string>("prefab");
			_deadPrefab = tb.Get<string>("deadPrefab");
			_deadTime = tb.Get<float>("deadTime");
			_model = load(prefab);
		}

		private static GameObject load(string prefab)
		{
			return null;
		}

		protected override void OnEnter()
		{
			entity.hitProofCollection.Add(this);
		}

		protected override void OnExit()
		{
			entity.hitProofCollection.Remove(this);
			if(_model)
				GameObjectPool.Back(_model);
		}

		protected override void OnUpdate(double now)
		{
			// Once the dead phase has started, the buff finalizes as soon as the dead timer
			// expires instead of moving its model with the entity.
			if(_dead && now >= _deadDue)
			{
				finailize();
				return;
			}

			if(_model)
				_model.transform.position = entity.position;
		}

		private void finailize()
		{
			BridgeSkillUtils.RemoveBuff(entity.id, buffId);
			entity.Detach(this);
		}

		private void play_dead()
		{
			// Guards against later hits past maxHit restarting the dead phase.
			if(_dead)
				return;
			_dead = true;
			if(_model)
				GameObjectPool.Back(_model);
			_model = load(_deadPrefab);
			// Without a dead model, _deadDue keeps its default value, so the next update finalizes
			// at once.
			if(!_model)
				return;
			_deadDue = entity.time.time + _deadTime;
			_model.transform.position = entity.position;
		}
		void IHitProof.Exit()
        {

        }
		public void OnHit(HitPhase phase, ref HitContext ctx)
		{
			// Only the OnSearch phase counts, and only for attackers inside the sight data.
			if(phase != HitPhase.OnSearch || !_sight.InSight(entity, ctx.attacker, SightWork.Hit))
				return;
			ctx.Remove(self);
			_cntHit += 1;
			if(_cntHit >= _maxHit)
				play_dead();
		}
	}
}
