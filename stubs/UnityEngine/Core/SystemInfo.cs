// Stand-in for the Unity engine: SystemInfo (a machine without a GPU: textures are copied on the CPU, no instancing,
// render textures are holders of any format) and UnityEngine.Rendering.CopyTextureSupport.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    [Flags]
    public enum CopyTextureSupport
    {
        None = 0,
        Basic = 1,
        Copy3D = 2,
        DifferentTypes = 4,
        TextureToRT = 8,
        RTToTexture = 16
    }
}

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
        public static bool supportsInstancing => false;
        public static CopyTextureSupport copyTextureSupport => CopyTextureSupport.None;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }
}
