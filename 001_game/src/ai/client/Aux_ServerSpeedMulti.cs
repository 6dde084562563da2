/*
 * Multiplies an entity's speed by the public speed factor through ISpeedModifier.
 */
using game.ai.entity;

namespace game.ai.client
{
    public class Aux_ServerSpeedMulti : DataAuxilary, ISpeedModifier
    {
        public float speed;

        void ISpeedModifier.Modify(IModelEntity self, ref float value)
        {
            value *= this.speed;
        }
    }
}
