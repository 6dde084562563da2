/*
 * Pushes the entity away from its neighbours. Each other neighbour adds a unit vector pointing
 * away from it, divided by its distance, so one 2 units off adds 0.5 and one 0.5 off adds 2. The
 * entity itself is skipped by reference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pure.steer
{
    public struct SteeringSeperation
    {
        public ISteerEntity entity;

        public Vector3 Calc<T>(IEnumerable<T> neignors) where T : ISteerEntity
        {
            var seek = new Vector3();
            foreach (var neighbor in neignors)
            {
                if ((object)neighbor == entity) continue;

                var diff = entity.position - neighbor.position;
                var dis = diff.magnitude;
                if (dis < 0.001f)
                    dis = 0.001f;
                seek += diff.normalized / dis;
            }

            return seek;
        }
    }
}
