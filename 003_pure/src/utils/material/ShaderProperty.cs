/*
 * Gives the shader property ids and keyword ids that material code passes to Unity in place of
 * strings, with each field calling Shader.PropertyToID once when the class is first used. Keywords
 * go through Key, which also records the id and its name in s_keys. IntToKey can then turn a
 * stored id back into the keyword string that enabling a keyword needs. The other part of the
 * class maps script name hashes onto a few of these same property names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.material
{
    /// <summary>
    /// The ids of the shader properties the code sets, and the shader keywords known by id.
    /// </summary>
    public static partial class ShaderProperty
    {
        /// <summary>
        /// Shader.PropertyToID gives the same int for the same name for the whole run, so these ids
        /// can be compared and stored freely.
        /// </summary>
        public static readonly int Color = Shader.PropertyToID("_Color");
        public static readonly int TintColor = Shader.PropertyToID("_TintColor");
        public static readonly int MainTex = Shader.PropertyToID("_MainTex");
        public static readonly int AlphaTex = Shader.PropertyToID("_AlphaTex");
        public static readonly int Offset = Shader.PropertyToID("_Offset");
        public static readonly int Source = Shader.PropertyToID("_SrcBlend");
        public static readonly int Dest = Shader.PropertyToID("_DstBlend");
        public static readonly int ZTest = Shader.PropertyToID("_ZTest");
        public static readonly int RenderQueue = Shader.PropertyToID("_RenderQueue");
        public static readonly int BumpTex = Shader.PropertyToID("_BumpTex");
        public static readonly int MaskTex = Shader.PropertyToID("_MaskTex");
        public static readonly int NoiseTex = Shader.PropertyToID("_NoiseTex");
        public static readonly int ControlTex = Shader.PropertyToID("_ControlTex");
        public static readonly int IlluminTex = Shader.PropertyToID("_IlluminTex");
        public static readonly int Emission = Shader.PropertyToID("_Emission");
        public static readonly int BuffColor = Shader.PropertyToID("_BuffColor");
        public static readonly int ForceColor = Shader.PropertyToID("_ForceColor");
        public static readonly int HitCeoff = Shader.PropertyToID("_HitCeoff");
        public static readonly int CutThreshold = Shader.PropertyToID("_CutThreshold");
        public static readonly int DissolveThreshold = Shader.PropertyToID("_DissolveThreshold");
        public static readonly int Ratio = Shader.PropertyToID("_Ratio");
        public static readonly int RawBackgroundGrab = Shader.PropertyToID("_RawBackgroundGrab");
        public static readonly int DisperTile = Shader.PropertyToID("_DisperTile");
        public static readonly int DisperMask = Shader.PropertyToID("_DisperMask");
        public static readonly int DisperGradient = Shader.PropertyToID("_DisperGradient");
        public static readonly int DisperDistance = Shader.PropertyToID("_DisperDistance");

        /// <summary>
        /// This must stay above KDissolveOn and KForceColorOn, because static initializers run in
        /// the order written and Key would find this dictionary still null if it came later.
        /// </summary>
        private static readonly Dictionary<int, string> s_keys = new Dictionary<int, string>();

        public static readonly int KDissolveOn = Key("_DISSOLVE_ON");
        public static readonly int KForceColorOn = Key("_FORCECOLOR_ON");

        /// <summary>
        /// Registers a shader keyword so that IntToKey finds it by its id; gives the id.
        /// </summary>
        public static int Key(string keyword)
        {
            var id = Shader.PropertyToID(keyword);
            // The indexer overwrites rather than throws, so registering the same keyword twice
            // does no harm.
            s_keys[id] = keyword;
            return id;
        }

        /// <summary>
        /// The keyword registered under id, false for an id that is not a keyword.
        /// </summary>
        public static bool IntToKey(int id, out string keyword)
        {
            // An id never passed through Key gives false and a null keyword.
            return s_keys.TryGetValue(id, out keyword);
        }
    }
}
