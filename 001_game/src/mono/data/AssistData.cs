using System;
using game.ai.entity;
using pure.utils.mathTools;
using UnityEngine;

namespace game.mono.data {

    /// <summary>
    /// How a companion follows its target: the distance bands it reacts to (ascending; past the
    /// last one it jumps back) and where it stands, an offset in the target's facing frame.
    /// </summary>
    [Serializable]
    public class AssistData {
        public static readonly AssistData defaultV = new AssistData();

        public FollowDistance[] determindDistance = {
            new FollowDistance { distance = 2, standTime = 0 },
            new FollowDistance { distance = 5, standTime = 1 },
            new FollowDistance { distance = 12, standTime = 0 },
        };

        public Vector3 offset = new Vector3(1, 0, -1);

        /// <summary>
        /// The distance at and past which the companion is placed back at its position.
        /// </summary>
        public float OutRange() {
            return determindDistance == null || determindDistance.Length == 0
                ? 0
                : determindDistance[determindDistance.Length - 1].distance;
        }

        /// <summary>
        /// Where self should stand by target: the offset turned with the target's facing.
        /// </summary>
        public Vector3 CalcPosition(IModelEntity self, IModelEntity target) {
            return target.position + VectorMath.Rotate(offset, target.orientation);
        }
    }
}
