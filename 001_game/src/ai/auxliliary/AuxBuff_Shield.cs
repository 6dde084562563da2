/*
 * Timed buff that runs a light shield on the entity's ticker. The shield is built from the Lua
 * setting with a renderer attached, and entering hooks it to the entity, adds hit-proofing and
 * starts ticking it. When the shield dies, the buff detaches. If it was the last shield with this
 * buff id, it fires the all-shields-broken phase and removes the buff.
 */
using game.ai.entity;
using game.ai.firefx;
using game.lua;
using game.mono.data;
using pure.stateMachine;
using XLua;

namespace game.ai.auxliliary
{
	public class AuxBuff_Shield : TimeoutAuxiliary, IAuxBuff
	{
		private ILightShield _shield;

		public long buffId { get; }

		public AuxBuff_Shield(long buffId, double due, LuaTable setting) : base(due)
		{
			this.buffId = buffId;
			
			_shield = new LightShield(setting);
			_shield.Attach(new AuxShield_Renderer(setting));
		}

		protected override void OnEnter()
		{
			_shield.host = entity;
			_shield.ticker = entity.ticker;
			_shield.Attach(new AuxShield_HitProof());
			_shield.Initialize();
			_shield.ticker.Add(_shield);
		}
		
		private void mark_all(IModelEntity broker, machine.vo.IAttackSource src)
		{
			if(broker == null)
				return;
			var sum = 0;
			foreach(var aux in entity.GetAttachs<AuxBuff_Shield>())
				if(aux.buffId == buffId)
					sum++;
			if(sum == 0)
			{
				BridgeSkillUtils.CallBuff(entity.id, broker.id, BuffPhase.OnAllLightShieldBroken, src);
				BridgeSkillUtils.RemoveBuff(entity.id, buffId);
			}
		}

		protected override void OnUpdate(double now)
		{
			if(_shield.mode == ActionMode.Dead)
			{
				// Detaching first keeps this shield out of the count in mark_all, so a count of
				// zero means no shield with this buff id remains.
				entity.Detach(this);
				IModelEntity who;
				machine.vo.IAttackSource src;
				if(_shield != null && _shield.GetBroken(out who, out src))
					mark_all(who, src);
				_shield = null;
			}
		}
		
		protected override void OnExit()
		{
			base.OnExit();
			if(_shield != null)
				_shield.mode = ActionMode.Dead;
		}
	}
}
