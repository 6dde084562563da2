using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.material
{
    /// <summary>
    /// The ids of the shader properties the code sets, and the shader keywords known by id.
    /// </summary>
    public static partial class ShaderProperty
    {
        public static readonly int Color = Shader.PropertyToID("_Color");
        public static readonly int TintColor = Shader.PropertyToID("_TintColor");
        public static readonly int MainTex = Shader.PropertyToID("_MainTex");
        public static readonly int AlphaTex = Shader.PropertyToID("_AlphaTex");
        public static readonly int Offset = Shader.PropertyToID("_Offset");
        public static readonly int Source = Shader.PropertyToID("_SrcBlend");
        public static readonly int Dest = Shader.PropertyToID("_DstBlend");

        private static readonly Dictionary<int, string> s_keys = new Dictionary<int, string>();

        /// <summary>
        /// Registers a shader keyword so that IntToKey finds it by its id; gives the id.
        /// </summary>
        public static int Key(string keyword)
        {
            var id = Shader.PropertyToID(keyword);
            s_keys[id] = keyword;
            return id;
        }

        /// <summary>
        /// The keyword registered under id, false for an id that is not a keyword.
        /// </summary>
        public static bool IntToKey(int id, out string keyword)
        {
            return s_keys.TryGetValue(id, out keyword);
        }
    }
}
