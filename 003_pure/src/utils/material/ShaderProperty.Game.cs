using System.Collections.Generic;
using pure.utils.mathTools;
using UnityEngine;

namespace pure.utils.material
{
    /// <summary>
    /// Scripts name a shader property by the GUID hash of its shader name; HashToProperty turns
    /// that hash into the property id.
    /// </summary>
    public static partial class ShaderProperty
    {
        /// <summary>
        /// The script hash that stands for the entity's visibility rather than a shader value.
        /// </summary>
        public static readonly int KEY_VISIBLE = GUID.GetHashCode("_Visible");

        /// <summary>
        /// The float properties scripts may set.
        /// </summary>
        private static readonly string[] s_scriptNames =
        {
            "_DissolveThreshold", "_HitCeoff", "_CutThreshold", "_Emission", "_Ratio", "_RenderQueue", "_ZTest",
        };

        private static Dictionary<int, int> s_byHash;

        /// <summary>
        /// The id of the property whose name hashes to hash, -1 for a name scripts may not set.
        /// </summary>
        public static int HashToProperty(int hash)
        {
            if (s_byHash == null)
            {
                var map = new Dictionary<int, int>();
                foreach (var name in s_scriptNames)
                    map[GUID.GetHashCode(name)] = Shader.PropertyToID(name);
                s_byHash = map;
            }

            return s_byHash.TryGetValue(hash, out var id) ? id : -1;
        }
    }
}
