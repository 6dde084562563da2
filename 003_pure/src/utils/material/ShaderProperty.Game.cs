using System.Collections.Generic;
using pure.utils.mathTools;
using UnityEngine;

namespace pure.utils.material
{
    /// <summary>
    /// The properties and keywords of the game's own shaders. Scripts name a property by the
    /// GUID hash of its shader name; HashToProperty turns that hash into the property id.
    /// </summary>
    public static partial class ShaderProperty
    {
        private static readonly Dictionary<int, int> s_byHash = new Dictionary<int, int>();

        public static readonly int DissolveThreshold = prop("_DissolveThreshold");
        public static readonly int HitCeoff = prop("_HitCeoff");
        public static readonly int BuffColor = prop("_BuffColor");
        public static readonly int ForceColor = prop("_ForceColor");
        public static readonly int Emission = prop("_Emission");
        public static readonly int CutThreshold = prop("_CutThreshold");
        public static readonly int Ratio = prop("_Ratio");
        public static readonly int ZTest = prop("_ZTest");
        public static readonly int NoiseTex = prop("_NoiseTex");
        public static readonly int MaskTex = prop("_MaskTex");
        public static readonly int BumpTex = prop("_BumpTex");
        public static readonly int ControlTex = prop("_ControlTex");
        public static readonly int IlluminTex = prop("_IlluminTex");
        public static readonly int RawBackgroundGrab = prop("_RawBackgroundGrab");
        public static readonly int DisperMask = prop("_DisperMask");
        public static readonly int DisperGradient = prop("_DisperGradient");
        public static readonly int DisperDistance = prop("_DisperDistance");
        public static readonly int DisperTile = prop("_DisperTile");

        /// <summary>
        /// Not a shader property: a float under this id sets the materials' render queue.
        /// </summary>
        public static readonly int RenderQueue = prop("_RenderQueue");

        public static readonly int KDissolveOn;
        public static readonly int KForceColorOn;

        /// <summary>
        /// The script hash that stands for the entity's visibility rather than a shader value.
        /// </summary>
        public static readonly int KEY_VISIBLE = GUID.GetHashCode("_Visible");

        static ShaderProperty()
        {
            // Keywords register in the other part's table, which is only sure to exist once all
            // field initializers have run.
            KDissolveOn = Key("_DISSOLVE_ON");
            KForceColorOn = Key("_FORCECOLOR_ON");
        }

        private static int prop(string name)
        {
            var id = Shader.PropertyToID(name);
            s_byHash[GUID.GetHashCode(name)] = id;
            return id;
        }

        /// <summary>
        /// The id of the property whose name hashes to hash, -1 for a name not declared here.
        /// </summary>
        public static int HashToProperty(int hash)
        {
            return s_byHash.TryGetValue(hash, out var id) ? id : -1;
        }
    }
}
