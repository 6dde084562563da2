/*
 * Forwards skill, buff and combat calls from C# into a Lua skill script. Every public method calls
 * ensure_lua first, which binds all the Lua functions into static fields on first use or after a
 * reload has cleared the table. The skill lookups share one shape: Lua returns an IAttackSource,
 * with null meaning no skill, and the source is wrapped in an AttackVO whose error flag decides
 * the return value. Most other methods pass their arguments straight through, casting enum
 * arguments to int on the way.
 */
using game.ai.machine.vo;
using XLua;
using pure.lua;
using game.ai.machine;
using game.ai.entity;
using game.ai.firefx;
using System;

namespace game.lua
{
	public static class BridgeSkillUtils
	{
		static LuaFunction tryget_skill, fetch_continueskill, try_op_attack_vo, try_op_skill, try_auto_skill;
		static LuaFunction get_or_create_temp_skill, create_next_skill, notify_fire, notify_notarget;
		static LuaFunction start_fire, get_anim_index, get_prev_fire_time, add_temp_buff, add_buff, remove_buff;
		static LuaFunction fight, calc_anim_index, add_runtime_property, set_runtime_property, set_combo, call_buff;
		static LuaFunction call_fightevent, call_building_buff, on_firedone, execute_buff, check_dodge, set_shield_on;
		static LuaFunction clear_skill_cd, clear_skill_cd_on_slot, set_skill_extra_cd, must_target;
		static LuaTable s_bridge;

		static BridgeSkillUtils()
		{
			LuaManager.onPreReload -= on_lua_clean;
			LuaManager.onPreReload += on_lua_clean;
		}

		/// <summary>
		/// Only the table is disposed and cleared here. The function fields keep their values until
		/// ensure_lua binds them again on the next call.
		/// </summary>
		static void on_lua_clean()
		{
			s_bridge?.Dispose();
			s_bridge = null;
		}

		static void ensure_lua()
		{
			// All functions are bound again whenever no table is held. A missing script throws.
			if (!s_bridge) {
				if (!LuaManager.TryGet("skill_bridge", out s_bridge))
					throw new Exception("skill_bridge.lua lost");

				LuaManager.GetBridge(s_bridge, "tryGetSkill", out tryget_skill);
				LuaManager.GetBridge(s_bridge, "fetchContinueSkill", out fetch_continueskill);
				LuaManager.GetBridge(s_bridge, "tryOpAttackVo", out try_op_attack_vo);
				LuaManager.GetBridge(s_bridge, "tryOpSkill", out try_op_skill);
				LuaManager.GetBridge(s_bridge, "tryAutoSkill", out try_auto_skill);
				LuaManager.GetBridge(s_bridge, "getOrCreateTempSkill", out get_or_create_temp_skill);
				LuaManager.GetBridge(s_bridge, "createNextSkill", out create_next_skill);
				LuaManager.GetBridge(s_bridge, "startFire", out start_fire);
				LuaManager.GetBridge(s_bridge, "notifyFire", out notify_fire);
				LuaManager.GetBridge(s_bridge, "onFireDone", out on_firedone);
				LuaManager.GetBridge(s_bridge, "getAnimIndex", out get_anim_index);
				LuaManager.GetBridge(s_bridge, "getPrevFireTime", out get_prev_fire_time);
				LuaManager.GetBridge(s_bridge, "addTempBuff", out add_temp_buff);
				LuaManager.GetBridge(s_bridge, "addBuff", out add_buff);
				LuaManager.GetBridge(s_bridge, "executeBuff", out execute_buff);
				LuaManager.GetBridge(s_bridge, "fight", out fight);
				LuaManager.GetBridge(s_bridge, "calcAnimIndex", out calc_anim_index);
				LuaManager.GetBridge(s_bridge, "addRuntimeProperty", out add_runtime_property);
				LuaManager.GetBridge(s_bridge, "setRuntimeProperty", out set_runtime_property);
				LuaManager.GetBridge(s_bridge, "setCombo", out set_combo);
				LuaManager.GetBridge(s_bridge, "callBuff", out call_buff);
				LuaManager.GetBridge(s_bridge, "callFightEvent", out call_fightevent);
				LuaManager.GetBridge(s_bridge, "callBuildingBuff", out call_building_buff);
				LuaManager.GetBridge(s_bridge, "checkDodge", out check_dodge);
				LuaManager.GetBridge(s_bridge, "setShieldOn", out set_shield_on);
				LuaManager.GetBridge(s_bridge, "clearSkillCd", out clear_skill_cd);
				LuaManager.GetBridge(s_bridge, "clearSkillCdOnSlot", out clear_skill_cd_on_slot);
				LuaManager.GetBridge(s_bridge, "setExtraSkillCD", out set_skill_extra_cd);
				LuaManager.GetBridge(s_bridge, "removeBuff", out remove_buff);
				LuaManager.GetBridge(s_bridge, "notifyNoTarget", out notify_notarget);
				LuaManager.GetBridge(s_bridge, "mustTarget", out must_target);
			}
		}

		/// <summary>
		/// When Lua finds no skill, this returns false and vo stays null. Otherwise vo is set and
		/// the result is !vo.error, so a caller can get false together with a non-null vo.
		/// </summary>
		public static bool TryGetSkill(SkillRetrieverInfo info, out AttackVO vo)
		{
			ensure_lua();

			vo = null;
			var src = tryget_skill.Func<SkillRetrieverInfo, IAttackSource>(info);
			if (src == null) return false;
			vo = new AttackVO(src);
			return !vo.error;
		}

		/// <summary>
		/// Same flow as TryGetSkill, but the source comes from fetchContinueSkill.
		/// </summary>
		public static bool FetchContinueSkill(SkillRetrieverInfo info, out AttackVO vo)
		{
			ensure_lua();
			vo = null;
			var src = fetch_continueskill.Func<SkillRetrieverInfo, IAttackSource>(info);
			if (src == null) return false;
			vo = new AttackVO(src);
			return !vo.error;
		}

		public static void SetExtraSkillCD(IAttackSource src, float cd)
		{
			ensure_lua();
			set_skill_extra_cd.Action(src, cd);
		}

		/// <summary>
		/// Wraps the source with FullInfo and a false flag. TryOptSkill below differs only in
		/// asking for SimpleInfo.
		/// </summary>
		public static bool TryOptAttackVO(OperationVO info, out AttackVO vo)
		{
			ensure_lua();
			vo = null;
			var src = try_op_attack_vo.Func<OperationVO, IAttackSource>(info);
			if (src == null) return false;
			vo = new AttackVO(src, false, AttackVoInfoType.FullInfo);
			return !vo.error;
		}

		public static bool TryOptSkill(OperationVO info, out AttackVO vo)
		{
			ensure_lua();
			vo = null;
			var src = try_op_skill.Func<OperationVO, IAttackSource>(info);
			if (src == null) return false;
			vo = new AttackVO(src, false, AttackVoInfoType.SimpleInfo);
			return !vo.error;
		}

		/// <summary>
		/// enemy and ally pass through as ints. The result is wrapped with the flag set to true,
		/// unlike the operation-driven lookups above.
		/// </summary>
		public static bool TryAutoSkill(long id, int enemy, int ally, out AttackVO vo)
		{
			ensure_lua();
			vo = null;
			var src = try_auto_skill.Func<long, int, int, IAttackSource>(id, enemy, ally);
			if (src == null) return false;
			vo = new AttackVO(src, true, AttackVoInfoType.SimpleInfo);
			return !vo.error;
		}

		public static bool NotifyFire(AttackSkillMessage msg)
		{
			ensure_lua();
			// The function's boolean conversion guards the call, so an unbound notifyFire yields
			// false without calling into Lua.
			return notify_fire && notify_fire.Func<AttackSkillMessage, bool>(msg);
		}

		public static bool GetOrCreateTempSkill(int skillId, out AttackVO vo)
		{
			ensure_lua();
			vo = null;
			var src = get_or_create_temp_skill.Func<int, IAttackSource>(skillId);
			if (src == null) return false;
			vo = new AttackVO(src);
			return !vo.error;
		}

		/// <summary>
		/// Returns false with vo null when Lua creates no follow-up skill for this entity and skill
		/// id.
		/// </summary>
		public static bool CreateNextVO(long entityId, int skillId, out AttackVO vo)
		{
			ensure_lua();
			ensure_lua();
			vo = null;
			var src = create_next_skill.Func<long, int, IAttackSource>(entityId, skillId);
			if (src == null) return false;

			vo = new AttackVO(src);
			return !vo.error;
		}

		/// <summary>
		/// fireTime crosses into Lua as a double.
		/// </summary>
		public static void StartFire(long entityId, IAttackSource sk, double fireTime)
		{
			ensure_lua();
			start_fire.Action(entityId, sk, fireTime);
		}

		public static void OnFireDone(long host, IAttackSource src)
		{
			ensure_lua();
			on_firedone.Action(host, src);
		}

		public static int CalcAnimIndex(long entityId, IAttackSource sk, float interval, int max)
		{
			ensure_lua();
			return calc_anim_index.Func<long, IAttackSource, float, int, int>(entityId, sk, interval, max);
		}

		public static int GetAnimIndex(long entityId, IAttackSource sk)
		{
			ensure_lua();
			return get_anim_index.Func<long, IAttackSource, int>(entityId, sk);
		}

		public static double GetPrevFireTime(long entityId, IAttackSource sk)
		{
			ensure_lua();
			return get_prev_fire_time.Func<long, IAttackSource, double>(entityId, sk);
		}

		public static void AddTempBuff(long entityId, int buffId)
		{
			ensure_lua();
			add_temp_buff.Action(entityId, buffId);
		}

		/// <summary>
		/// Returns the long that Lua produces for the added buff.
		/// </summary>
		public static long AddBuff(FxBuffVO vo)
		{
			ensure_lua();
			return add_buff.Func<FxBuffVO, long>(vo);
		}

		public static void RemoveBuff(long entityId, long buffInstanceId)
		{
			ensure_lua();
			remove_buff.Action(entityId, buffInstanceId);
		}

		public static void SetShieldOn(long entityId, bool val)
		{
			ensure_lua();
			set_shield_on.Action(entityId, val);
		}

		/// <summary>
		/// The reason enum is cast to int before it crosses into Lua.
		/// </summary>
		public static FightResult ExcuteBuff(long sideA, long sideB, int buffId,
					BuffExecuteReason reason)
		{
			ensure_lua();
			return execute_buff.Func<long, long, int, int, FightResult>(sideA, sideB, buffId, (int) reason);
		}

		public static void ClearSkillCd(long entityId, IAttackSource sk)
		{
			ensure_lua();
			clear_skill_cd.Action(entityId, sk);
		}

		public static void ClearSkillCdOnSlot(long entityId, int slot, int mode)
		{
			ensure_lua();
			clear_skill_cd_on_slot.Action(entityId, slot, mode);
		}

		/// <summary>hostId, targetId 表示真实归属</summary>
		public static void Fight(long hostId, long targetId, IAttackSource src, DamageCalc calc, out FightResult result)
		{
			ensure_lua();
			// Both Fight overloads call the same Lua function, which therefore receives either
			// this argument list or a single hit-input table.
			result = fight.Func<long, long, IAttackSource, DamageCalc, FightResult>(hostId, targetId, src, calc);
		}

		/// <summary>
		/// Overload that takes a prepared hit-input table instead of separate ids, source and
		/// calculator.
		/// </summary>
		public static void Fight(LuaTable hitInput, out FightResult result)
		{
			ensure_lua();
			result = fight.Func<LuaTable, FightResult>(hitInput);
		}

		//self, other 为真实使用者（effect）
		public static void CallBuff(long self, long other, BuffPhase phase, IAttackSource sk)
		{
			ensure_lua();
			// The phase enum reaches Lua as an int.
			call_buff.Action(self, other, (int)phase, sk);
		}

		public static void CallFightEvent(long self, long other, int phase, IAttackSource sk)
		{
			ensure_lua();
			call_fightevent.Action(self, other, phase, sk);
		}

		public static void CallBuildBuff(long npcId, BuffPhase phase)
		{
			ensure_lua();
			call_building_buff.Action(npcId, (int) phase);
		}

		public static void AddRuntimeProperty(long entityId, int property, float val, bool percent)
		{
			ensure_lua();
			add_runtime_property.Action(entityId, property, val, percent);
		}

		public static void SetRuntimeProprty(long entityId, int property, float val, bool percent)
		{
			ensure_lua();
			set_runtime_property.Action(entityId, property, val, percent);
		}

		public static bool SetCombo(long entityId, int slot, ComboVO[] skills)
		{
			ensure_lua();
			// Lua reports success with 1, and any other integer reads as false.
			return set_combo.Func<long, int, ComboVO[], int>(entityId, slot, skills) == 1;
		}

		public static bool CheckDodge(long attackId, long targetId)
		{
			ensure_lua();
			return check_dodge.Func<long, long, bool>(attackId, targetId);
		}

		public static void NotifyNoTarget()
		{
			ensure_lua();
			// The null-conditional call skips Lua when notifyNoTarget is not bound.
			notify_notarget?.Action();
		}

		public static bool MustTarget(long sk)
		{
			ensure_lua();
			// Returns false when mustTarget is not bound.
			return must_target != null && must_target.Func<long, bool>(sk);
		}

		/// <summary>
		/// This function is bound on first use by CreateHeroDebugSkill, not by ensure_lua.
		/// </summary>
		static LuaFunction create_hero_debug_skill;
		public static AttackVO CreateHeroDebugSkill(long entityId, int typeSkillId)
		{
			ensure_lua();
			if(create_hero_debug_skill == null)
				s_bridge.TryGet("createHeroDebugSkill", out create_hero_debug_skill);
			// Returns the AttackVO as constructed, without consulting its error flag.
			return new AttackVO(create_hero_debug_skill.Func<long, int, IAttackSource>(entityId, typeSkillId));
		}
	}
}
