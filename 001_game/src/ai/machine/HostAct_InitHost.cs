/*
 * Sets an entity up as the host player on start. It registers the entity with SceneIO and adds
 * Aux_Host and Aux_Physic only when no data or physics attachment exists. It then sets type Host,
 * turns main-shader occlusion off, names the entity, clears attacks and completes the step; every
 * update reports success.
 */
using game.ai.auxliliary;
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine {
	[CpxAction("ai:initHost")]
	public class HostAct_InitHost : CpxAction {
		protected override void OnStart (CpxInput input, CpxOutput output) {
			var model = input.GetEntity<IModelEntity>();
			SceneIO.Init(model, SceneIOType.Default);
			if (model.GetAttach<IAux_Data>() == null)
				model.Attach<Aux_Host>(new Aux_Host());
			if (model.GetAttach<IAuxPhysic>() == null)
				model.Attach<Aux_Physic>(new Aux_Physic());
			model.entityType = EntityType.Host;
			model.shaderCollection.main.occlusion = false;
			model.name = "HostPlayer";
			GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
			model.attackCollection.Clear();
		}

		protected override BehaviorStatus OnUpdate (CpxInput input, CpxOutput output) {
			return BehaviorStatus.Success;
		}
	}
}
