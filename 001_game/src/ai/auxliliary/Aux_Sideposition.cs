/*
 * Data auxiliary that reports the given Transform's world position as the side position, read
 * fresh on every access.
 */
using game.ai.entity;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_SidePosition : DataAuxilary, IAuxSidePosition
    {
        private Transform _transform;
        Vector3 IAuxSidePosition.position => _transform.position;

        public Aux_SidePosition(Transform transform)
        {
            _transform = transform;
        }
    }
}
