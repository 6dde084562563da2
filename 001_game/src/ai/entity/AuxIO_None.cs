/*
 * A do-nothing IAuxIO. Every getter returns null, zero or identity and every method body is empty,
 * so an entity can hold an input helper that reads no input and exposes no camera, entity or
 * ticker heap.
 */
using game.cam;
using game.mono.data;
using pure.ticker;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.entity
{
    public class AuxIO_None : IAuxIO
    {
        /// <summary>
        /// Shared instance for every caller, since the constructor is private.
        /// </summary>
        public static AuxIO_None Default { get; } = new AuxIO_None();

        ICameraOperator IAuxIO.cameraOperator => null;
        IModelEntity IAuxIO.entity => null;
        Vector3 IAuxIO.cameraPosition => Vector3.zero;
        public Quaternion cameraRotate => Quaternion.identity;
        TickerHeap IAuxIO.heap => null;

        public void SetEntity(IEntity v)
        {
            
        }

        public void Enter()
        {
            
        }

        public void Exit()
        {
            
        }

        public void Tick(double now)
        {
            
        }

        void IAuxIO.Flush()
        {
            
        }

        /// <summary>
        /// Private, so callers use Default.
        /// </summary>
        private AuxIO_None()
        {
            
        }

        void IAuxIO.DebugTriggerKeycode(KeyCode code, bool press)
        {
            
        }
    }
}
