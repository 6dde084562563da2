/*
 * Holds the string names of shader properties and keywords for weather colour, shadow strength and
 * fog, so that callers share one set of constants.
 */
namespace pure.scene.enumerators
{
    public static class ShaderKey
    {
        public const string WeatherColor = "pure_WeatherColor";
        public const string ShadowIntensity = "pure_ShadowIntensity";

        public const string FOG_LINEAR = "FOG_LINEAR";

        /// <summary>
        /// Callers use the name FOG_AXIS, but the keyword string it holds is FOG_Y_AXIS.
        /// </summary>
        public const string FOG_AXIS = "FOG_Y_AXIS";

        /// <summary>
        /// The unity_ names are Unity's built-in fog globals; the others use the pure_ prefix.
        /// </summary>
        public const string UnityFogColor = "unity_FogColor";
        public const string FogCenter = "pure_FogCenter";
        public const string FogDistance = "pure_FogDistance";
        public const string UnityFogParams = "unity_FogParams";
    }
}
