/*
 * Simulates a springy chain as particles, one for each transform under root, listed depth first so
 * that every parent comes before its children. Start must run first. LateUpdate moves each
 * particle by Verlet integration, a pull toward the animated pose, the skeleton's colliders and
 * its bone length, and apply then writes the results to the transforms. Update and OnDisable put
 * back the local pose captured at Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace pure.scene.dnbone
{
    /// <summary>
    /// One springy chain of a skeleton (hair, cloth, tails): every transform under root is a
    /// particle that follows its animated pose with inertia, damped and pulled back by elasticity,
    /// kept at its bone length, and pushed out of the skeleton's colliders.
    /// </summary>
    [Serializable]
    public class FlexBone
    {
        public Transform root;
        [Range(0, 1)] public float damping = 0.1f;
        [Range(0, 1)] public float elasticity = 0.1f;
        [Range(0, 1)] public float stiffness = 0.1f;
        public float radius;
        public Vector3 gravity = Vector3.zero;

        /// <summary>
        /// Supplies the exclusions that Start skips and the colliders that LateUpdate pushes
        /// particles out of; while it is null, neither applies.
        /// </summary>
        [NonSerialized] public FlexSkeleton_Dll skeleton;

        private class Particle
        {
            public Transform transform;
            public int parent;
            public Vector3 position;
            /// <summary>
            /// Position one LateUpdate earlier; its difference from position is the velocity that
            /// the Verlet step carries over.
            /// </summary>
            public Vector3 prevPosition;
            public Vector3 initLocalPosition;
            public Quaternion initLocalRotation;
        }

        [NonSerialized] private readonly List<Particle> _particles = new List<Particle>();

        internal void Start()
        {
            _particles.Clear();
            if (root != null)
                add(root, -1);
        }

        /// <summary>
        /// Adds t, then its subtree depth first. An excluded transform is dropped together with all
        /// its children, so none of them moves.
        /// </summary>
        private void add(Transform t, int parent)
        {
            if (skeleton != null && Array.IndexOf(skeleton.exclusions, t) >= 0)
                return;
            var p = new Particle
            {
                transform = t, parent = parent, position = t.position, prevPosition = t.position,
                initLocalPosition = t.localPosition, initLocalRotation = t.localRotation
            };
            var index = _particles.Count;
            _particles.Add(p);
            for (var i = 0; i < t.childCount; i++)
                add(t.GetChild(i), index);
        }

        internal void OnEnable()
        {
            // Setting prevPosition equal to position zeroes the velocity, so a chain that is
            // re-enabled after moving does not jump.
            foreach (var p in _particles)
                p.position = p.prevPosition = p.transform.position;
        }

        internal void OnDisable()
        {
            foreach (var p in _particles)
            {
                p.transform.localPosition = p.initLocalPosition;
                p.transform.localRotation = p.initLocalRotation;
            }
        }

        /// <summary>
        /// Puts the bones back in their rest pose before the frame's animation is applied.
        /// </summary>
        internal void Update()
        {
            foreach (var p in _particles)
            {
                if (p.parent < 0) continue;
                p.transform.localPosition = p.initLocalPosition;
                p.transform.localRotation = p.initLocalRotation;
            }
        }

        internal void FixedUpdate()
        {
        }

        internal void LateUpdate()
        {
            if (_particles.Count == 0) return;
            var dt = Time.deltaTime;
            for (var i = 0; i < _particles.Count; i++)
            {
                var p = _particles[i];
                if (p.parent < 0)
                {
                    p.prevPosition = p.position;
                    p.position = p.transform.position;
                    continue;
                }

                // Verlet step with damping, then gravity.
                var velocity = p.position - p.prevPosition;
                p.prevPosition = p.position;
                // With damping 0.1, a particle keeps 90% of last frame's motion; damping 1 drops
                // all of it.
                p.position += velocity * (1 - damping) + gravity * (dt * dt);

                var parent = _particles[p.parent];
                // The parent came earlier in this loop, so its position is already this frame's;
                // rest is where the child sits in the parent's animated pose.
                var rest = parent.transform.TransformPoint(p.initLocalPosition);
                var length = (rest - parent.position).magnitude;

                // Elasticity pulls toward the animated pose; stiffness limits the drift from it.
                p.position += (rest - p.position) * elasticity;
                if (stiffness > 0)
                {
                    // Example: length 0.5 and stiffness 0.2 give a limit of 0.8. Stiffness 1 gives
                    // 0 and pins the particle to rest, and stiffness 0 skips the clamp.
                    var limit = length * (1 - stiffness) * 2;
                    var off = p.position - rest;
                    if (off.magnitude > limit) p.position = rest + off.normalized * limit;
                }

                if (skeleton != null)
                    foreach (var c in skeleton.colliders)
                        if (c != null) c.Collide(ref p.position, radius);

                // Keep the bone length.
                var dir = p.position - parent.position;
                // A particle lying exactly on its parent has no direction and keeps its position.
                if (dir.sqrMagnitude > 0) p.position = parent.position + dir.normalized * length;
            }

            apply();
        }

        private void apply()
        {
            // Starts at 1 because index 0 is the root, which keeps its animated transform.
            for (var i = 1; i < _particles.Count; i++)
            {
                var p = _particles[i];
                var parent = _particles[p.parent];
                // Only a parent with a single child is turned, so that its rest direction points
                // at the simulated child; a branching parent stays unrotated and its children are
                // only placed.
                if (parent.transform.childCount == 1)
                {
                    var from = parent.transform.TransformDirection(p.initLocalPosition);
                    var to = p.position - parent.position;
                    if (from.sqrMagnitude > 0 && to.sqrMagnitude > 0)
                        parent.transform.rotation = Quaternion.FromToRotation(from, to) * parent.transform.rotation;
                }

                // Set after the parent's rotation, because turning the parent moves this transform
                // with it.
                p.transform.position = p.position;
            }
        }

        internal void OnValidate()
        {
            damping = Mathf.Clamp01(damping);
            elasticity = Mathf.Clamp01(elasticity);
            stiffness = Mathf.Clamp01(stiffness);
            radius = Mathf.Max(radius, 0);
        }

        internal void OnDrawGizmosSelected()
        {
            foreach (var p in _particles)
                if (p.parent >= 0)
                    Gizmos.DrawLine(_particles[p.parent].position, p.position);
        }
    }
}
