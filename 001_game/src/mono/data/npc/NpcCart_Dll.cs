/*
 * Keeps a cart object trailing an NPC's entity at a fixed distance, facing it and mirroring the
 * entity's main animation and shader state. OnEnable gathers the cart's renderers and materials
 * and starts a coroutine that waits for npc.entity to exist before attaching the cart to it. After
 * that, Enter syncs visibility, and each Tick repositions the cart and updates its animator and
 * materials.
 */
using System.Collections;
using game.ai.entity;
using pure.stateMachine;
using pure.ticker;
using pure.utils.color;
using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using Object = System.Object;

namespace game.mono.data.npc
{
    public abstract class NpcCart_Dll : MonoBehaviour, IRenderable, IAuxInternalTick
    {
        public NpcInstance_Dll npc;
        
        public GameObject body;
        
        public float distance = 2f;
        
        private RecycleList<Renderer> _renderers = new RecycleList<Renderer>();

        private RecycleList<Material> _materials = new RecycleList<Material>();
        
        private IModelEntity _entity;
        
        private Animator _animator;
        
        private readonly AnimCollection.Collection _ac = new AnimCollection.Collection();
        private readonly ShaderCollection.Collection _sc = new ShaderCollection.Collection();
        private bool _visible = true;


        /// <summary>
        /// Setting the same value again does nothing; a change toggles the body's active state.
        /// </summary>
        bool IRenderable.visible
        {
            get {
                return _visible;
            }
            set {
                if (_visible != value)
                {
                    _visible = value;
                    GameObjectUtils.SetActive(body, _visible);
                }
            }
        }

        ColorMatrix IRenderable.colorTransform { get; set; }

        void IAuxiliary.SetEntity(IEntity val)
        {
            _entity = val as IModelEntity;
        }

        protected void OnEnable()
        {
            // Without a body the cart collects nothing and never attaches to the entity.
            if (!body)
            {
                return;
            }

            if (!body || body == gameObject)
            {
                GlobalLogger.Error($"{this} body is wrong");
                return;
            }
            
            _animator = body.GetComponentInChildren<Animator>();
            
            // Renderers are searched under the cart itself, not only under body.
            GetComponentsInChildren(_renderers);

            for (int i = 0; i < _renderers.Count; ++i)
            {
                var _r = _renderers[i];
                _materials.AddRange(RuntimeObject.GetMaterials(_r));
            }

            StartCoroutine(delay());
        }

        private IEnumerator delay()
        {
            if (npc)
            {
                // Polls once per frame until the NPC's entity has been created by Make.
                while (npc.entity == null)
                {
                    yield return null;
                }
                npc.entity.Attach(this);
            }
        }

        void IAuxiliary.Enter()
        {
            _visible = _entity.visible;
            GameObjectUtils.SetActive(body, _visible);
        }

        void ITicker.Tick(double now)
        {
            // The cart stays on the line from the entity to its current position: with the entity
            // at the origin, the cart at (3,0,4) and distance 2, the direction is (0.6,0,0.8) and
            // the cart moves to (1.2,0,1.6).
            Vector3 _pos = _entity.position;
            Vector3 _ds = transform.position - _pos;
            Vector3 _neo = _ds.normalized;
            
            transform.position = _pos + _neo * distance;
            // -_neo points from the cart back to the entity, so the yaw turns the cart to face it.
            float _ort = VectorMath.CalcOrientation(-_neo);
            transform.rotation = Quaternion.Euler(new Vector3(0, _ort, 0));
            
            _ac.Update(_animator, _entity.animCollection.main);
            _sc.Update(_materials, _renderers, _entity.shaderCollection.main);
        }

        void IAuxiliary.Exit()
        {
            
        }
    }
}
