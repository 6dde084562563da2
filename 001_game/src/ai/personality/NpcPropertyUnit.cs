/*
 * A serializable pair of an integer property id and a float value, defaulting to -1 and 500, that
 * can also be written out as a JSON object.
 */
using System;
using pure.refactor;
using pure.utils.json;
using XLua;

using Vector2 = UnityEngine.Vector2;

namespace game.ai.personality
{
    [Serializable]
    [LuaCallCSharp]
	[GCOptimize]
    public struct NpcPropertyUnit
    {
	    [Excel("Property")]
        public int field;

	    [UnityEngine.Serialization.FormerlySerializedAs("value")]
        public float value;

        public NpcPropertyUnit(int f = -1,float v = 500f)
        {
            field = f;
            value = v;
        }

        [BlackList]
        public JsonObject ToJson()
        {
            // The value is written twice, under both "value" and "value_", so readers of either
            // key see the same number.
            return new JsonObject()
            {
                ["field"] = field ,
                ["value"] = value , 
                ["value_"] = value , 
            };
        }
    }
}
