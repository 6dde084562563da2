/*
 * Action that finds the teleport under the host, asks the scene manager to teleport by its id, and
 * leaves its context RUNING. If no teleport is found it throws with the entity's name, so the node
 * must only run while the host stands on one.
 */
using System;
using game.ai.entity;
using game.mono.mono;
using game.scene;
using UnityEngine;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.assetdb;
using pure.behavior;

namespace game.ai.machine
{
	[CpxAction("hteleportscene", ScriptUsage.EditorAndMobile)]
	public class HostAct_TeleportScene : CpxAction
	{
		protected override void OnStart( CpxInput input, CpxOutput output )
		{
			var me = input.GetEntity<IModelEntity>();
			Teleport_Dll tel;
			if (!Teleport_Dll.TryGetTeleportUnderPosition( me, out tel )) {
				throw new Exception( me.name+" found no teleport" );
			}
			SceneManager.Teleport( tel.id );
			var ctx = this.GetContext<RpxZero>( input );
			ctx.status = CompStatus.RUNING;
		}
		protected override BehaviorStatus OnUpdate( CpxInput input, CpxOutput output )
		{
			return BehaviorStatus.Success;
		}
	}
}
