/*
 * Holds the outcome of a fire effect: EndFight packs the host, target, damage calculation and hit
 * counts into the hitInput Lua table and calls BridgeSkillUtils.Fight to fill the result. The
 * _resultDone flag limits the fight to one run until ResetForHitRunner clears it along with the
 * buff mask. Clone and CopyResultFrom move results between output instances.
 */
using System;
using System.Collections.Generic;
using game.ai.client;
using game.ai.entity;
using game.ai.firefx;
using game.ai.machine.vo;
using game.lua;
using pure.behavior;
using pure.lua;
using pure.utils;
using XLua;

namespace game.ai.firefx
{
	public class FireFxOutput : IBehaviorOutput, IDisposable
	{
		public int actionIndex;
		public DamageCalc damageCalc;
		public SkillHitPhase hitPhase;

		public HitInfo hitInfo;

		public float targetDistance;

		private bool _resultDone;
		private FightResult _result;
		public FightResult result => _result;
		public int hitPowerAdded;

		private long _equipBuffPos;

		/// <summary>
		/// ORs bits in, so calls accumulate: adding 0b01 then 0b100 leaves 0b101.
		/// </summary>
		public void AddEquipBuffPos(long val) { _equipBuffPos |= val; }

		public void EndFight(FireFxInput input, IModelEntity target)
		{
			if (_resultDone)
				return;
			try
			{
				if (input.host == null || target == null)
					return;
				// 先记录要攻击的人

				make_hitvo(input, target);
				BridgeSkillUtils.Fight(hitInput, out _result);
			}
			finally
			{
				// Runs in finally, so a null host or target, or an exception from Fight, still
				// marks the result done and blocks later EndFight calls.
				_resultDone = true;
			}
		}

		private void make_hitvo(FireFxInput input, IModelEntity target)
		{
			var host = input.host;
			var src = input.fxSource;

			damageCalc.targetOnAir = target.hitCollection.onAir;

			hitInput.Set("src", src as LuaBase);
			hitInput.Set("damageCalc", damageCalc);

			hitInput.Set("hostId", host.id);
			hitInput.Set("targetId", target.id);

			hitInput.Set("newTargets", input.newTargets.Count);
			hitInput.Set("totalTargets", input.ctrl.totalHitCount);
			hitInput.Set("hitPhase", (int)hitPhase);
			hitInput.Set("equipBuffPos", _equipBuffPos);
			hitInput.Set("bulletLife", input.bulletLife);
			hitInput.Set("targetDistance", (host.position - target.position).magnitude);

			hitInput.Set("targetHit", MapToLua(input.ctrl.targetHit));
			// Anti-hit snapshot keyed by entity id; if host and target share an id, the target's
			// entry overwrites the host's.
			var fix = LuaManager.NewTable();
			fix.Set(host.id, host.antiHit.Temp());
			fix.Set(target.id, target.antiHit.Temp());

			hitInput.Set("tempAntiHit", fix);
			if (input is BulletInput bi)
				BulletResult(bi, target);
		}

		protected virtual void BulletResult(BulletInput input, IModelEntity target) { }

		protected static LuaTable MapToLua(IDictionary<long, int> map)
		{
			var ret = LuaManager.NewTable();
			foreach (var varKey in map)
			{
				ret.Set(varKey.Key, varKey.Value);
			}

			return ret;
		}

		protected static int TotalHitCount(IDictionary<long, int> map)
		{
			var ret = 0;
			foreach (var varKey in map)
			{
				ret += varKey.Value;
			}

			return ret;
		}

		/// <summary>
		/// Copies only index, result, done flag, hitInfo and hitPowerAdded; damageCalc, hitPhase,
		/// targetDistance, the buff mask and hitInput keep the destination's values.
		/// </summary>
		protected void CopyTo(FireFxOutput dst)
		{
			dst.actionIndex = actionIndex;
			dst._result = _result;
			dst._resultDone = _resultDone;
			dst.hitInfo = hitInfo;
			dst.hitPowerAdded = hitPowerAdded;
		}

		/// <summary>
		/// Takes the result, done flag and buff mask from src, so if src had finished, this
		/// output's EndFight does nothing.
		/// </summary>
		internal void CopyResultFrom(FireFxOutput src)
		{
			_result = src._result;
			_resultDone = src._resultDone;
			_equipBuffPos = src._equipBuffPos;
		}

		public virtual FireFxOutput Clone()
		{
			var ret = new FireFxOutput();
			CopyTo(ret);
			return ret;
		}
		public virtual void ResetForHitRunner()
		{
			_result = default;
			_resultDone = false;
			_equipBuffPos = 0;
		}
		public LuaTable hitInput = LuaManager.NewTable();

		public void Dispose() { }
	}
}
