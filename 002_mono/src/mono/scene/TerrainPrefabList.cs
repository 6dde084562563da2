/*
 * Scales the inherited farClipPlane of every enabled list by one shared runtime distance factor.
 * Each instance records its authored farClipPlane once and joins a static set while enabled.
 * ApplyRuntimeQuality clamps the factor and re-applies it to every list in that set. Newly enabled
 * lists pick up the current factor themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using pure;
using pure.utils.mathTools;

using UnityEngine;

using game.mono.mono;
using game.mono.terrain;

using Color = UnityEngine.Color;
using Mathf = UnityEngine.Mathf;
using Vector3 = UnityEngine.Vector3;
using Random = UnityEngine.Random;
using Quaternion = UnityEngine.Quaternion;
using Time = UnityEngine.Time;
using Physic = game.physic;

namespace mono.scene {
    public sealed class TerrainPrefabList : TerrainPrefabList_Dll {
        private const float MinimumVisibleTerrainScale = 1.0f;

        /// <summary>
        /// Lists join this set on Awake or OnEnable and leave on OnDisable; the HashSet makes
        /// adding twice harmless.
        /// </summary>
        private static readonly HashSet<TerrainPrefabList> RuntimeLists = new HashSet<TerrainPrefabList>();

        private static float runtimeDistanceScale = 1.0f;

        private float _authoredFarClipPlane;

        private bool _captured;

        
        [UnityEngine.Scripting.Preserve]
        public static void ApplyRuntimeQuality( float distanceScale ) {
            // The factor is clamped to 0.1 through 2.0, so passing 5 stores 2.
            runtimeDistanceScale = Mathf.Clamp( distanceScale, 0.1f, 2.0f );
            foreach ( var list in RuntimeLists ) {
                // Skips entries that compare equal to null under Unity's overloaded equality.
                if ( list != null ) {
                    list.ApplyDistance();
                }
            }
        }

        void Awake() {
            CaptureAuthoredDistance();
            RuntimeLists.Add( this );
            ApplyDistance();
        }

        void OnEnable() {
            CaptureAuthoredDistance();
            RuntimeLists.Add( this );
            ApplyDistance();
        }

        void OnDisable() {
            RuntimeLists.Remove( this );
        }

        void CaptureAuthoredDistance() {
            // Captured only once, so the value already scaled by ApplyDistance is never taken as
            // the new base.
            if ( _captured ) {
                return;
            }
            _authoredFarClipPlane = Mathf.Max( 0.1f, farClipPlane );
            _captured = true;
        }

        void ApplyDistance() {
            CaptureAuthoredDistance();
            // The scale never drops below 1, so a factor of 0.5 keeps the authored distance, while
            // 1.5 turns an authored 200 into 300.
            float scale = Mathf.Max( MinimumVisibleTerrainScale, runtimeDistanceScale );
            farClipPlane = Mathf.Max( 0.1f, _authoredFarClipPlane * scale );
        }
    }
}
