/*
 * Exposes a 2D wind vector for anything that reports wind.
 */
using UnityEngine;

namespace game.ai.personality.message
{
    public interface IWindUnit
    {
        Vector2 wind { get; }
    }
}
