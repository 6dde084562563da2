using System;
using UnityEngine;

namespace game.ai.entity.handler.dnf
{
    /// <summary>
    /// How a hit knocks its target away: the power (capped at maxPower), how long the flight lasts,
    /// the gravity it falls with, the launch angle range and the range of the delay before the
    /// target gets back up.
    /// </summary>
    [Serializable]
    public struct PunchPower
    {
        public float power;
        public float maxPower;
        public float duration;
        public float gravity;
        public Vector2 angle;
        public Vector2 delayBack;
    }
}
