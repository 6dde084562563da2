/*
 * An arrival test paired with a setter for the path destination.
 */
using UnityEngine;

namespace game.ai.runner
{
    public interface IArriveDeterminat
    {
        bool IsArrive();
        void PathDestiniy(Vector3 dst);
    }
}
