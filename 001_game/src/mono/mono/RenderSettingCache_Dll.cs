/*
 * Stores a snapshot of the global RenderSettings in serialized fields and applies it while its
 * component is the most recently enabled one. CollectInfo copies the live values into the fields,
 * and Setup writes the fields back. Enabled instances form a static stack. Enabling pushes an
 * instance and applies it, then applies it again one frame later if it is still on top. Disabling
 * removes it and reapplies whichever instance is then on top. TryGetCurrentSetting reports whether
 * the top entry belongs to a given scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

namespace game.mono.mono
{
    public abstract class RenderSettingCache_Dll : MonoBehaviour
    {
        #region render settings field

        public Color ambientEquatorColor;
        public Color ambientGroundColor;
        public float ambientIntensity;
        public Color ambientLight;
        public AmbientMode ambientMode;
        public SphericalHarmonicsL2 ambientProbe;
        public Color ambientSkyColor;
        public Cubemap customReflection;
        public DefaultReflectionMode defaultReflectionMode;
        public int defaultReflectionResolution;
        public int reflectionBounces;
        public float reflectionIntensity;
        public float flareFadeSpeed;
        public float flareStrength;
        public bool fog;
        public Color fogColor;
        public FogMode fogMode;
        public float fogDensity;
        public float fogStartDistance;
        public float fogEndDistance;
        public float haloStrength;
        public Color subtractiveShadowColor;
        public Material skybox;
        public Light sun;

        #endregion

        #region cache list

        /// <summary>
        /// Shared by every instance in all loaded scenes and ordered by enable time. The last entry
        /// is current.
        /// </summary>
        private static readonly List<RenderSettingCache_Dll> cacheList = new List<RenderSettingCache_Dll>();

        /// <summary>
        /// Null when no instance is enabled.
        /// </summary>
        internal static RenderSettingCache_Dll current =>
            cacheList.Count > 0 ? cacheList[cacheList.Count - 1] : null;

        private static void push_cache(RenderSettingCache_Dll cache)
        {
            // An instance already in the list is neither moved to the top nor reapplied.
            if (!cacheList.Contains(cache))
            {
                cacheList.Add(cache);
                cache.private_setup();
            }
        }

        internal static bool TryGetCurrentSetting(Scene scene, out RenderSettingCache_Dll cache)
        {
            cache = current;
            // cache is set to the top entry even when false is returned because that entry belongs
            // to another scene.
            return cache && cache.gameObject.scene == scene;
        }

        private static void release_from_cache(RenderSettingCache_Dll cache)
        {
            // Example: enabling A and then B leaves B applied, and disabling B reapplies A. When
            // the last entry leaves, RenderSettings keep the values last written.
            if (cacheList.Remove(cache) && cacheList.Count > 0)
            {
                cacheList[cacheList.Count - 1].private_setup();
            }
        }

        #endregion

        protected void OnEnable()
        {
            push_cache(this);
            StartCoroutine(retry_on_delay());
        }

        private IEnumerator retry_on_delay()
        {
            // Applies again one frame later, so values written by other code during the enabling
            // frame are replaced. This only happens if no other instance has been pushed since.
            yield return null;
            if (current == this)
                private_setup();
        }

        /// <summary>
        /// ambientEquatorColor is written here and captured in CollectInfo like the other fields.
        /// </summary>
        private void private_setup()
        {
            // The fields here and in CollectInfo match one to one. A field added to one side must
            // be added to the other, or it will not round-trip.
            RenderSettings.ambientEquatorColor = ambientEquatorColor;
            RenderSettings.ambientGroundColor = ambientGroundColor;
            RenderSettings.ambientIntensity = ambientIntensity;
            RenderSettings.ambientLight = ambientLight;
            RenderSettings.ambientMode = ambientMode;
            RenderSettings.ambientProbe = ambientProbe;
            RenderSettings.ambientSkyColor = ambientSkyColor;
            RenderSettings.customReflection = customReflection;
            RenderSettings.defaultReflectionMode = defaultReflectionMode;
            RenderSettings.defaultReflectionResolution = defaultReflectionResolution;
            RenderSettings.reflectionBounces = reflectionBounces;
            RenderSettings.reflectionIntensity = reflectionIntensity;
            RenderSettings.flareFadeSpeed = flareFadeSpeed;
            RenderSettings.flareStrength = flareStrength;
            RenderSettings.fog = fog;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogMode = fogMode;
            RenderSettings.fogDensity = fogDensity;
            RenderSettings.fogStartDistance = fogStartDistance;
            RenderSettings.fogEndDistance = fogEndDistance;
            RenderSettings.haloStrength = haloStrength;
            RenderSettings.subtractiveShadowColor = subtractiveShadowColor;
            RenderSettings.skybox = skybox;
            RenderSettings.sun = sun;
        }

        protected void OnDisable()
        {
            // The next entry is reapplied only if this instance was actually in the list.
            release_from_cache(this);
        }

        public void Setup()
        {
            private_setup();
        }

        /// <summary>
        /// Captures the live values into the fields, so a later Setup can restore them.
        /// </summary>
        public void CollectInfo()
        {
            ambientEquatorColor = RenderSettings.ambientEquatorColor;
            ambientGroundColor = RenderSettings.ambientGroundColor;
            ambientIntensity = RenderSettings.ambientIntensity;
            ambientLight = RenderSettings.ambientLight;
            ambientMode = RenderSettings.ambientMode;
            ambientProbe = RenderSettings.ambientProbe;
            ambientSkyColor = RenderSettings.ambientSkyColor;
            // The as cast stores null when the live custom reflection texture is not a Cubemap.
            customReflection = RenderSettings.customReflection as Cubemap;
            defaultReflectionMode = RenderSettings.defaultReflectionMode;
            defaultReflectionResolution = RenderSettings.defaultReflectionResolution;
            reflectionBounces = RenderSettings.reflectionBounces;
            reflectionIntensity = RenderSettings.reflectionIntensity;
            flareFadeSpeed = RenderSettings.flareFadeSpeed;
            flareStrength = RenderSettings.flareStrength;
            fog = RenderSettings.fog;
            fogColor = RenderSettings.fogColor;
            fogMode = RenderSettings.fogMode;
            fogDensity = RenderSettings.fogDensity;
            fogStartDistance = RenderSettings.fogStartDistance;
            fogEndDistance = RenderSettings.fogEndDistance;
            haloStrength = RenderSettings.haloStrength;
            subtractiveShadowColor = RenderSettings.subtractiveShadowColor;
            skybox = RenderSettings.skybox;
            sun = RenderSettings.sun;
        }
    }
}
