using game.physic;
using UnityEngine;

namespace game.mono.data
{
    /// <summary>
    /// On a model: the cylinders that push other units away from it, one per unit.
    /// </summary>
    public abstract class AirCylinder_Dll : MonoBehaviour
    {
        public CollideWall[] units = new CollideWall[0];
    }
}
