/*
 * Base for a timed auxiliary that loads a prefab, shows a pooled instance of it under the scene
 * root while its entity is in view, and returns the instance to the pool otherwise. Enter starts
 * the load coroutine, and Tick advances it before driving visibility and the subclass's
 * UpdatePosition and OnUpdate. Exit runs OnExit before it releases the instance and the entity.
 * The due time from the constructor, or later from ExpendTime, makes Tick detach the auxiliary
 * once the clock passes it.
 */
using pure.scene.asset;
using System.Collections;
using UnityEngine;

using pure.assetdb;
using game.manager;
using pure.utils.memory;

namespace game.ai.entity
{
    public abstract class AuxRendererBase: pure.stateMachine.IAuxInternalTick, IRenderable
    {
        public bool visible { get; set; }
        public float alpha { get; set; }
        public bool useOcclusion { get; set; }
        public float scale { get; set; }
        public pure.utils.color.ColorMatrix colorTransform { get; set; }
        public IModelEntity entity { get; private set; }
        private GameObject _go;
        private Transform _transform;
        private double _duetime;
        private System.Collections.IEnumerator _proc;
        private readonly string _file;
        private readonly bool _hasPrefab;
        private GameObject _prefab;
        protected AuxRendererBase(string prefab,double end)
        {
            _hasPrefab = pure.assetdb.AssetUtils.AddressToPath<GameObject>(prefab, out _file);
            _duetime = end;
        }
        void pure.stateMachine.IAuxiliary.SetEntity(pure.stateMachine.IEntity val)
        {
            entity = (IModelEntity) val;
        }
        [XLua.BlackList]
        void pure.stateMachine.IAuxiliary.Enter()
        {
            if (_hasPrefab)
                _proc = load();
            OnEnter();
        }

        protected virtual void OnEnter()
        { }

        protected virtual void OnUpdate(double now)
        { }

        protected virtual void OnExit()
        { }

        void pure.ticker.ITicker.Tick(double now)
        {
            if (now > _duetime)
            {
                entity.Detach(this);
                return;
            }
            // Nothing below runs until loading has finished. If the address did not resolve, _proc
            // stays null and _prefab stays empty, so Tick returns at the prefab check.
            if (_proc != null && !_proc.MoveNext())
                _proc = null;
            if (_proc != null)
                return;
            if (!_prefab)
                return;
            // Leaving view returns the instance to the pool; coming back takes a fresh one through
            // show, which plays its effect again.
            if (!entity.inView)
            {
                RemoveModel();
                return;
            }
            show();
            if (_transform)
            {
                UpdatePosition(_transform,now);
                OnUpdate(now);
            }
        }

        System.Collections.IEnumerator load()
        {
            var loader = new PrefabLoader();
            var e = loader.Load(_file,AssetLife.SceneLife);
            while (e.MoveNext())
                yield return null;
            _prefab = loader.prefab;
        }

        void show()
        {
            // An instance is fetched only when none is held, so repeated in-view ticks reuse the
            // same object.
            if (!_go)
            {
                _go = GameObjectPool.Get(_prefab);
                _transform = _go.transform;
                if (SceneCenter.root) _transform.SetParent(SceneCenter.root.transform, false);
                GameObjectUtils.SetActive(_go, true);
                var dll = _go.GetComponent<FxBulletPrefab_Dll>();
                if(dll)
                    dll.Play();
            }
        }

        protected virtual void RemoveModel()
        {
            if (_go)
            {
                GameObjectPool.Back(_go);
                _go = null;
                _transform = null;
            }
        }

        protected abstract void UpdatePosition(Transform go,double now);

        /// <summary>
        /// Replaces the due time rather than adding to it; for example, ExpendTime(now + 2) keeps
        /// the auxiliary alive for two more units of the clock that Tick receives.
        /// </summary>
        public void ExpendTime(double due)
        {
            _duetime = due;
        }

        public void Detach()
        {
            if(entity != null)
                entity.Detach(this);
        }

        [XLua.BlackList]
        void pure.stateMachine.IAuxiliary.Exit()
        {
            OnExit();
            RemoveModel();
            entity = null;
        }
    }
}
