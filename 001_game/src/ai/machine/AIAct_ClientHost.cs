/*
 * Sets an entity up as the local host player in one step and completes at once. Default data,
 * physics and drop-collection auxiliaries are attached only when missing. The local server-info
 * receiver and a Data_Character sender are always attached. The entity gets client operation
 * authority, the scene root's physic mode, the Host type and the configured AI leading.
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
    /// 本机玩家走的封装
    /// </summary>
    [CpxAction("ai:client_host", ScriptUsage.Story)]
    public class AIAct_ClientHost : CpxAction
    {
        public AILeading ai;
        public SceneIOType ioType;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
            IModelEntity model = input.GetEntity<IModelEntity>();
            // SceneIO is initialised with the configured IO type before any auxiliary is attached.
            SceneIO.Init(model, ioType);
            if (model.GetAttach<IAux_Data>() == null)
            {
                model.Attach<Aux_ClientHost>(new Aux_ClientHost());
            }
            if (model.GetAttach<IAuxPhysic>() == null)
            {
                model.Attach<Aux_Physic>(new Aux_Physic());
            }
            if (model.GetAttach<Aux_DropCollection>() == null)
            {
                model.Attach<Aux_DropCollection>(new Aux_DropCollection());
            }
            // Client authority is set before the server-info receiver and sender are attached.
            model.operation.mode = OperateAuthority.Client;
            model.Attach<Aux_ServerInfoReceiverLocal>(new Aux_ServerInfoReceiverLocal());
            model.Attach<Aux_ServerInfoSender>(new Aux_ServerInfoSender { source = "Data_Character" });
            PlaceRoot_Dll root = SceneCenter.root;
            model.physicStatus = (PhysicStatus)root.pmode;
            model.entityType = EntityType.Host;
            model.shaderCollection.main.occlusion = false;
            model.name = "HostPlayer";
            model.aiLeader = ai;
            // Only client-led hosts get the auto-mode auxiliary.
            if (ai == AILeading.ByClient)
            {
                model.Attach<Aux_AutoMode>(new Aux_AutoMode());
            }
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
