/*
 * Reveals fog of war around a moving entity. A Tick with a changed position converts it to a fog
 * grid cell. Only when that cell differs from the last explored one, or nothing has been explored
 * yet, does it refresh the reusable FowFieldData and pass it to FowEffect_Dll.Explore. Exit
 * releases that data, and a radius of zero or less disables exploring.
 */
using game.mono.fow;
using pure.stateMachine;
using pure.ticker;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_FogExplorer : IAuxInternalTick
    {
        private game.physic.IMovable _entity;
        private Vector3 _prev;
        private FowFieldData _data;
        private readonly float _detectRadius;
        private bool _inited;
        private FowMapPos _fowMapPos;

        public Aux_FogExplorer(float radius)
        {
            this._detectRadius = radius;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            this._entity = (game.physic.IMovable)entity;
            // One data object is created per entity and reused for every Explore call until Exit
            // releases it.
            _data = new FowFieldData(_entity.position, _detectRadius);
        }

        void IAuxiliary.Enter()
        {
        }

        void ITicker.Tick(double now)
        {
            if (_detectRadius <= 0)
            {
                return;
            }
            Vector3 cur = _entity.position;

            if (cur != _prev)
            {
                _prev = cur;
                FowMapPos fogPos = FowEffect_Dll.WorldPositionToFOW(cur);
                // Moving within one cell triggers no Explore. _inited forces the first explore
                // even when the first cell equals _fowMapPos's default of (0,0).
                if (fogPos.x != _fowMapPos.x || _fowMapPos.y != fogPos.y || !_inited)
                {
                    _fowMapPos = fogPos;

                    _inited = true;
                    _data.position = cur;
                    _data.radius = _detectRadius;
                    FowEffect_Dll.Explore(_data);
                }
            }
        }

        void IAuxiliary.Exit()
        {
            if (this._data != null)
            {
                FowEffect_Dll.ReleaseFOWFieldData(_data);
            }
            this._data = null;
        }
    }
}
