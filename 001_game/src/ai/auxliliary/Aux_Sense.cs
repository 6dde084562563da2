/*
 * Holds an entity's sensing settings and, on Enter, loads the actions from source into the
 * entity's action collection, so source must be set first.
 */
using game.ai.entity;
using game.mono.data;
using game.mono.range;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_Sense : IAuxiliary
    {
        public HostSenseData_Dll source;
        public float range = 5f;
        public float angle = 45f;
        public float circle = 0.1f; //圆形视角的半径(以屏幕尺寸为单位)

        public SightData sight =>
            angle > 350
                ? new SightData(SightShape.Round, range, 60)
                : new SightData(SightShape.Sector, range, angle);

        private IModelEntity _entity;

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = (IModelEntity) entity;
        }

        void IAuxiliary.Enter()
        {
            _entity.actionCollection.Set(source.actions);
        }

        void IAuxiliary.Exit()
        {
        }
    }
}
