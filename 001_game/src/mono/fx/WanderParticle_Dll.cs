/*
 * Spawns numParticles pooled copies of a prefab under a hidden child container and moves each one
 * with a simple wander steering behaviour. Play clears the container and resets the entries, then
 * builds or reuses one wander_entry per particle and starts each one; Update ticks only the
 * started entries. Each entry keeps its own local position, velocity and target: it slides the
 * target randomly around a circle of wanderRadius, then accelerates toward it within force, weight
 * and speed limits. Disabling, destroying or editing the component resets the entries, and Play
 * does nothing outside play mode.
 */
using UnityEngine;
using pure.refactor;
using pure.ticker;
using pure.utils.mathTools;
using pure.utils.memory;

namespace game.mono.fx
{
    public abstract class WanderParticle_Dll : MonoBehaviour
    {
        public GameObject prefab;

        [Label("数量")]
        public int numParticles;

        [System.NonSerialized]
        Transform _container;

        /// <summary>
        /// Creates the container lazily; its hide flags keep it out of the hierarchy and inspector
        /// and stop it from being saved with the scene.
        /// </summary>
        void ensure_container()
        {
            if (!_container)
            {
                var obj = new GameObject("container") {hideFlags = HideFlags.DontSave | HideFlags.HideInInspector | HideFlags.HideInHierarchy};
                obj.transform.SetParent(transform, false);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                _container = obj.transform;
            }
        }

        protected void Start()
        {
        }

        protected void OnEnable()
        {
            if (playOnAwake)
                Play();
        }

        wander_entry[] _entries;

        void make_entries()
        {
            // Entries are reused when their number still matches; a changed numParticles
            // reallocates all of them.
            if (_entries == null || _entries.Length != numParticles)
            {
                _entries = new wander_entry[numParticles];
                for (int i = 0; i < numParticles; i++)
                {
                    _entries[i] = new wander_entry();
                }
            }
        }

        public void Play()
        {
            if (!Application.isPlaying) return;
            ensure_container();
            // remove_children replaces every entry with a fresh one whose setting is null, so
            // Update skips it until the loop below starts it.
            remove_children();
            
            ensure_container();

            // Without a prefab nothing is started, and the reset entries stay idle.
            if (prefab)
            {
                make_entries();
                for (int i = 0; i < numParticles; i++)
                {
                    _entries[i].setting = this;
                    _entries[i].Start();
                }
            }
        }

        void remove_children()
        {
            if (_container)
                _container.RemoveAllChildren();
            if (_entries != null)
                for (int i = 0; i < _entries.Length; i++)
                    _entries[i] = new wander_entry();
        }

        protected void Update()
        {
            // An entry with no setting has not been started since the last reset and has no
            // instance to move.
            if (_entries != null)
                foreach (var entry in _entries)
                    if (entry.setting != null)
                        entry.Tick();
        }

        protected void OnDisable()
        {
            remove_children();
        }

        protected void OnDestroy()
        {
            remove_children();
            if (_container)
            {
                GameObjectUtils.DestroyImmediate(_container);
            }
        }

        protected void OnValidate()
        {
            remove_children();
            // Dropping the entries makes the next Play allocate them again with the current
            // settings.
            _entries = null;
        }

        public bool playOnAwake = true;

        [Label("重量")]
        public float weight = 1f;

        [Label("移动半径")]
        public float wanderRadius = 5;

        [Label("最大每秒目标位移")]
        public float wanderJitter = 5;

        [Label("初始速度")]
        public float startVelocity = 1;

        [Label("最大速度")]
        public float maxVelocity = 10;

        [Label("最大扭力")]
        public float maxForce = 1;

        /// <summary>
        /// State for one particle; its position is kept in the owner's local space and converted to
        /// world space on every tick.
        /// </summary>
        class wander_entry
        {
            internal WanderParticle_Dll setting;

            Vector3 _velocity;

            Vector3 _target;

            Vector3 _position;

            Transform _player;

            internal void Start()
            {
                var layer = setting.gameObject.layer;
                // Instances come from GameObjectPool as long-life objects and are parented under
                // the hidden container.
                var prefabInstance = GameObjectPool.Get(setting.prefab, LifeMode.LongLife);
                var playerObj = prefabInstance.transform;
                playerObj.SetParent(setting._container);
                playerObj.localPosition = Vector3.zero;
                // The instance is re-layered only when its layer differs from the owner's.
                if (playerObj.gameObject.layer != layer)
                    playerObj.SetLayerRecusive(layer);
                GameObjectUtils.SetActive(playerObj.gameObject, true);
                float radian = Random.Range(0f, 360f) * Mathf.Deg2Rad;
                // The first target is a random point on the wander circle; for example, radius 5
                // at 90° gives (0, 0, 5).
                _target = new Vector3(setting.wanderRadius * Mathf.Cos(radian), 0, setting.wanderRadius * Mathf.Sin(radian));
                // Velocity starts as (v, 0, v), which has length v·√2, and is then rotated by a
                // random angle.
                _velocity = new Vector3(setting.startVelocity, 0, setting.startVelocity);
                _velocity = VectorMath.Rotate(_velocity, Random.value * 360);
                _position = Vector3.zero;
                _player = playerObj;
            }

            internal void Tick()
            {
                MoveTarget();
                Vector3 steer = _target - _position;
                // When the particle sits almost exactly on its target it skips movement for that
                // tick; the target moves again on the next one.
                if (steer.magnitude < 0.001)
                    return;
                // The pull toward the target is capped at maxForce and divided by weight; for
                // example, an offset of length 4 with maxForce 1 and weight 2 adds 0.5 to the
                // velocity on that tick.
                Vector3 acceleration = Vector3.ClampMagnitude(steer, setting.maxForce);
                _velocity += acceleration / setting.weight;
                _velocity = Vector3.ClampMagnitude(_velocity, setting.maxVelocity);
                _position += _velocity * Time.deltaTime;
                // Maps the local position through the owner's transform, so moving or rotating the
                // owner carries all its particles along.
                var localPos = setting.transform.localToWorldMatrix.MultiplyPoint(_position);
                // LookAt runs before the move, so the particle turns from its old position toward
                // its new one.
                _player.LookAt(localPos);
                _player.position = localPos;
            }

            void MoveTarget()
            {
                // Jitter is scaled by deltaTime×100; for example, 5 at 60 fps gives about 8.3
                // units of random shift per axis per frame.
                float jitter = setting.wanderJitter * Time.deltaTime * 100; //*帧数改变而改变
                Vector3 target = _target;
                target += new Vector3(Random.Range(-1f, 1f) * jitter, 0, Random.Range(-1f, 1f) * jitter);
                // Normalising puts the target back on the wanderRadius circle, so the jitter only
                // slides it around the circle; y stays 0.
                _target = target.normalized * setting.wanderRadius;
            }
        }
    }
}
