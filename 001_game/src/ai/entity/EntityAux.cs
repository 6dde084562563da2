/*
 * Contracts for the auxiliary parts an entity exposes: relation and data lookup, NPC data, buffs,
 * camera and input I/O, physics, and animator parameter access. IAux_NpcData builds on IAux_Data,
 * so one NPC data object answers all the data and relation queries.
 */
using System.Collections.Generic;
using game.ai.entity.handler.punch;
using game.cam;
using game.mono.data;
using game.mono.data.npc;
using game.physic;
using pure.stateMachine;
using pure.ticker;
using UnityEngine;

namespace game.ai.entity
{
	public interface IAux_Relation
	{
		Relation GetRalationTo(IModelEntity target);
	}

	public interface IAux_Data : IAux_Relation, IAuxiliary
	{
		int careerId { get; }

		bool active { get; }

		bool canPush { get; }

		bool canHitFly { get; }

		bool showBloodFly { get; }

		HitMode hitMode { get; }

		float dieAwayPossibility { get; }

		AssistData assist { get; }

		int pathFindLoopAdd { get; }

		/// <summary>
		/// Stores a time per ActionMode; GetModeTime reads the value back for the same mode.
		/// </summary>
		void SetModeTime(ActionMode mode, double time);

		double GetModeTime(ActionMode mode);

		void EnterAttack();
	}

	/// <summary>
	/// Re-lists IAux_Relation and IAuxiliary, already inherited through IAux_Data; C# treats the
	/// repeat as the same interfaces.
	/// </summary>
	public interface IAux_NpcData : IAux_Data, IAux_Relation, IAuxiliary
	{
		int npcId { get; }

		void SetNpcInfo(NpcInstance_Dll npc);
	}

	public interface IAuxBuff : IAuxiliary
	{
		long buffId { get; }

		void ExpendTime(double due);
	}

	public interface IAuxIO : IAuxInternalTick, IAuxiliary, ITicker
	{
		ICameraOperator cameraOperator { get; }

		IModelEntity entity { get; }

		Vector3 cameraPosition { get; }

		Quaternion cameraRotate { get; }

		TickerHeap heap { get; }

		void Flush();

		void DebugTriggerKeycode(KeyCode code, bool press);
	}

	public interface IAuxPhysic : IAuxiliary
	{
		float orientInterpolate { get; set; }

		int orientIntepolateLockCount { get; set; }

		float weight { get; set; }

		float collideLevel { get; set; }

		Animator animator { get; }

		HitAnimationTime hitTime { get; }

		IPunchSetting punch { get; }

		IList<CollideWall> cylinders { get; }

		void ChangeModel(GameObject o);

		/// <summary>
		/// Two overloads, one for a given ActionMode and one without; each returns whether a speed
		/// was found.
		/// </summary>
		bool TryGetSpeed(ActionMode mode, out SpeedData speed);

		bool TryGetSpeed(out SpeedData speed);
	}

	public interface IAnimatorController
	{
		bool active { get; }

		float speed { get; set; }

		/// <summary>
		/// Sets a parameter by its hash, with a single float carrying the value for every
		/// AnimatorControllerParameterType.
		/// </summary>
		void SetValue(int hash, AnimatorControllerParameterType type, float val);

		void GetParameter(out string[] names, out AnimatorControllerParameter[] parameters);
	}
}
