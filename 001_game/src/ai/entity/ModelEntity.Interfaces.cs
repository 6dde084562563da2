/*
 * Defines the central entity contract by combining the complex-entity, animation, scaling,
 * bullet-launch, movement, rotation and scene-object interfaces, then adding render, hit, buff and
 * action collections, the data, physics and I/O auxiliaries, relation queries and random numbers.
 * ILightShield is a separate animated, movable entity tied to a host, recording who broke it and
 * with which attack source.
 */
using System;
using game.ai.client;
using game.ai.firefx;
using game.ai.machine.vo;
using game.cam;
using game.mono.data;
using game.physic;
using game.ui;
using pure.net;
using pure.stateMachine;
using pure.ticker;
using pure.utils;
using pure.utils.color;
using pure.utils.events;
using pure.utils.input;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.entity
{
	public interface IModelEntity: IComplexEntity,IAnimable,IScalable,IBulletLauncher,IMovable,IRotatable,ISceneObject
	{
		bool interactive { get; set; }

		bool visible { get; set; }

		bool inView { get; set; }

		bool focusable { get; set; }

		NpcType npcType { get; set; }

		TerrainLayer terrain { get; set; }

		RenderCollection renderCollection { get; }

		ShaderCollection shaderCollection { get; }

		BoneCollection boneCollection { get; }

		BuffCollection buffCollection { get; }

		HitCollection hitCollection { get; }

		ActionCollection actionCollection { get; }

		ThinkCollection thinkCollection { get; }

		PropertyCollection propertyCollection { get; }

		AttackVOCollection attackCollection { get; }

		HitProofCollection hitProofCollection { get; }

		AntihitCollection antiHit { get; }

		OperationCollection operation { get; }

		TargetCollection targets { get; }

		AILeading aiLeader { get; set; }

		OperateMode opMode { get; set; }

		BuffControlMode buffMode { get; }

		ActionMode mode { get; set; }

		IAux_Data data { get; }

		IAuxPhysic physic { get; }

		/// <summary>
		/// Unlike data and physic, io has a setter, so the I/O auxiliary can be replaced after
		/// construction.
		/// </summary>
		IAuxIO io { get; set; }

		System.Random randomSeed { get; }

		float nextRandom { get; }

		SimpleEvent<TouchEventType> mouseEvent { get; }

		bool isRendering { get; }

		/// <summary>
		/// relation is a stored, settable value, while GetRelationTo answers for one given target.
		/// </summary>
		Relation relation { get; set; }

		bool active { get; }

		bool isHost { get; }

		Relation GetRelationTo(IModelEntity target);

		void OnInitialized();
	}

	public interface ILightShield: IComplexEntity, IAnimable ,IMovable
	{
		ActionMode mode { get; set; }

		IModelEntity host { get; set; }
		int hit { get; set; }
		float width { get; }
		float angle { get; }
		float distance { get; }
		float orientation { get; }
		void SetBroken(IModelEntity broker, IAttackSource src);

		/// <summary>
		/// Pairs with SetBroken: returns whether a breaker is recorded, passing back the breaker
		/// and attack source.
		/// </summary>
		bool GetBroken(out IModelEntity broker, out IAttackSource src );
		ShapeShield GetShape();



	}
}
