/*
 * Serialises a list of named, typed string values into the NPC function's JSON on top of the base
 * fields, converting each string according to its declared UnionType.
 */
using pure.assetdb;
using pure.utils.json;
using UnityEngine;
using XLua;

namespace game.mono.data.npc
{



    /// <summary>
    /// NPC衍生物功能
    /// </summary>
    public abstract class NpcFuncGeneric_Dll : NpcFuncData
    {
        public override int funcType => NpcFunc_Type.GENERIC;

        public pure.database.kv.UnionValue[] values = new pure.database.kv.UnionValue[0];

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            // Values are appended for every usage, including the client-side case where the base
            // stops after monoType, funcType and moduleId.
            for (int i = 0; i < values.Length; ++i)
            {
                var kv = values[i];
                switch (kv.type)
                {
                    case pure.database.kv.UnionType.Int:
                        // Unparsable ints and floats become 0; floats are parsed with the
                        // invariant culture, so "1.5" is read the same under any locale.
                        _ret[kv.name] = int.TryParse(kv.value, out var _tmp) ? _tmp : 0;
                        break;
                    case pure.database.kv.UnionType.Float:
                        _ret[kv.name] = float.TryParse(kv.value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var _float) ? _float : 0;
                        break;
                    case pure.database.kv.UnionType.String:
                        _ret[kv.name] = kv.value;
                        break;
                    case pure.database.kv.UnionType.Bool:
                        // Only the exact string "1" gives true; "true" or "0" give false.
                        _ret[kv.name] = kv.value == "1";
                        break;
                    case pure.database.kv.UnionType.Vector:
                        _ret[kv.name] = pure.refactor.serialize.StringDataTools.ReadVector3(kv.value);
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
            return _ret;
        }
    }
}
