/*
 * Simulates a falling death for the scene's follow target when it is an IModelEntity. Die records
 * the start time and position and sets Dead mode. While dead, Update lowers the entity at most
 * every 0.02 seconds by the free-fall distance from that position, clamped at bottom. Birth moves
 * it back to the recorded position and sets Idle.
 */
using UnityEngine;
using game.ai.entity;
using game.manager;
using game.mono;
using game.mono.data;

namespace mono.test.shape {
    public class TestFallDead : MonoBehaviour {
        private IModelEntity _entity;

        public float bottom = -10f;

        public bool isDead { get; private set; }

        private float _time = 0f;

        private Vector3 _position;

        private float _setTime;

        void make_entity() {
            if ( _entity == null ) {
                // Stays null when the follow target is not an IModelEntity, and it is cached once
                // found.
                _entity = SceneCenter.followTarget as IModelEntity;
            }
        }

        public void Die() {
            make_entity();

            if ( _entity == null ) {
                return;
            }

            isDead = true;

            _entity.mode = ActionMode.Dead;
            _time = Time.time;

            _position = _entity.position;
        }

        public void Birth() {
            make_entity();

            if ( _entity == null ) {
                return;
            }

            // Before any Die call, _position is the zero vector, so the entity moves to the
            // origin.
            _entity.MoveTo( _position );
            _entity.mode = ActionMode.Idle;

            isDead = false;

        }

        public void Update() {
            // Update does nothing until Die or Birth has found an entity.
            if ( _entity == null ) {
                return;
            }

            if ( !isDead ) {
                return;
            }

            var now = Time.time;
            
            // Throttles moves to at most one every 0.02 seconds, however high the frame rate.
            if ( now <= _setTime ) {
                return;
            }
            _setTime = now + 0.02f;
            
            var delta = now - _time;

            // Uses d = g·t²/2 with g = 9.8, so after 1 second the drop is 4.9 and after 2 seconds
            // it is 19.6.
            float move = 9.8f * delta * delta * 0.5f;

            var position = _position;
            position.y -= move;

            // Clamped so the entity never drops below bottom, for example -10.
            if ( position.y < bottom ) {
                position.y = bottom;
            }

            _entity.MoveTo( position );
        }

    }
}
