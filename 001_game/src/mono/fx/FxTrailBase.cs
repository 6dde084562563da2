using pure.ticker;
using UnityEngine;

namespace game.mono.fx
{
    /// <summary>
    /// Marks an entity leaves along its way (foot prints, scratches): one quad per step, each gone
    /// after its lifetime. running says the trail still takes poses; once it is off and Empty, the
    /// owner lets it go.
    /// </summary>
    public abstract class FxTrailBase : MonoBehaviour
    {
        public bool running;
        public float step;
        public float lifetime = 3;
        public float width;
        public float length;
        public MeshFilter filter;

        private readonly FxTrail _trail = new FxTrail();
        private Mesh _mesh;

        public void AddPoint(double now, Vector3 position, float orientation)
        {
            if (_trail.Add(now, position, orientation, step))
            {
                rebuild();
            }
        }

        public bool Empty()
        {
            return _trail.points.Count == 0;
        }

        protected void Update()
        {
            Tick(GameTicker.GetTime().time);
        }

        /// <summary>
        /// Drops the quads older than lifetime at now.
        /// </summary>
        public void Tick(double now)
        {
            if (_trail.Expire(now, lifetime))
            {
                rebuild();
            }
        }

        protected void OnDisable()
        {
            _trail.points.Clear();
            running = false;
        }

        private void rebuild()
        {
            if (!filter)
            {
                filter = GetComponent<MeshFilter>();
            }
            if (!filter)
            {
                return;
            }
            if (!_mesh)
            {
                _mesh = new Mesh { name = name + "_trail" };
                filter.sharedMesh = _mesh;
            }
            _trail.BuildQuads(_mesh, transform, width, length);
        }
    }
}
