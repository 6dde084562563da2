/*
 * Sets an entity up as the local host's pet and completes at once. Default data and physics
 * auxiliaries are attached only when missing. The local server-info receiver and a Data_Pet sender
 * are always attached. The entity is marked as a Pet-type Npc under client AI leading, with the
 * scene root's physic mode and occlusion turned off.
 */
using game.ai.auxliliary;
using game.ai.client;
using game.ai.entity;
using game.manager;
using game.mono.mono;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    /// <summary>
    /// 本机客户端宿主的宠物npc走的封装
    /// </summary>
    [CpxAction("ai:client_pet", ScriptUsage.Story)]
    public class AIAct_ClientPet : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
            IModelEntity model = input.GetEntity<IModelEntity>();
            // Existing data or physics auxiliaries are kept, so any already attached take
            // precedence over these defaults.
            if (model.GetAttach<IAux_Data>() == null)
            {
                model.Attach<Aux_ClientPet>(new Aux_ClientPet());
            }
            if (model.GetAttach<IAuxPhysic>() == null)
            {
                model.Attach<Aux_Physic>(new Aux_Physic());
            }
            model.operation.mode = OperateAuthority.Client;
            model.Attach<Aux_ServerInfoReceiverLocal>(new Aux_ServerInfoReceiverLocal());
            model.Attach<Aux_ServerInfoSender>(new Aux_ServerInfoSender { source = "Data_Pet" });
            model.npcType = NpcType.Pet;
            model.entityType = EntityType.Npc;
            PlaceRoot_Dll root = SceneCenter.root;
            model.physicStatus = (PhysicStatus)root.pmode;
            model.aiLeader = AILeading.ByClient;
            model.shaderCollection.main.occlusion = false;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
