/*
 * Abstract data auxiliary that reads and writes float values by string key.
 */
using game.ai.entity;

namespace game.ai.auxliliary
{
    public abstract class Aux_Property : DataAuxilary
    {
        public abstract float Get(string key);
        public abstract void Set(string key, float v);
    }
}
