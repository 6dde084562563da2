/*
 * Shows the mount model for an entity's render slot. OnTick notices when the slot changes and
 * advances a build coroutine by one step per tick. The build first removes the current mount,
 * playing its OffMount tree, or its ByPass tree if an OnMount is still running, on a temporary
 * entity. It then loads the new prefab and can play its OnMount tree on another temporary entity
 * before attaching the model under the bone root. Animator and materials are synced every tick
 * from the entity's main animation and shader state.
 */
using System.Collections;
using System.Collections.Generic;
using game.manager;
using game.mono.data;
using pure.assetdb;
using pure.lua;
using pure.physic;
using pure.stateMachine;
using pure.stateMachine.core;
using pure.utils.color;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using static game.mono.data.MountAction;
using game.ai.scenetree;
using pure.utils;

namespace game.ai.entity
{
    public class MountRenderer : ChildRendererCore
    {
        /// <summary>
        /// Mirror the entity's main animation and shader state onto the mount's animator and
        /// materials.
        /// </summary>
        private readonly AnimCollection.Collection _ac = new AnimCollection.Collection();
        private readonly ShaderCollection.Collection _sc = new ShaderCollection.Collection();

        private Material[] _materials;
        private Renderer _renderer;
        private Animator _animator;
        private IEnumerator _process;
        private RenderSlot _main;
        private MountEntity _mount;
        private MountData_Dll _mountData;
        private InvalidateCache _invalid;
        /// <summary>
        /// True during the OffMount delay, which keeps isOff false while the old mount is leaving.
        /// </summary>
        private bool _removing;

        public override ColorMatrix colorTransform { get; set; }

        /// <summary>
        /// The renderer counts as off only when there is no model and no removal in progress.
        /// </summary>
        public override bool isOff
        {
            get
            {
                if (model) return false;
                if (_removing) return false;
                return true;
            }
        }

        private bool mountVisible => visible && _main.Available();

        /// <summary>
        /// The slot is compared by identity. Any change flags Prefab, which makes OnTick start a
        /// new build.
        /// </summary>
        private void check_renderdata()
        {
            var slot = entity.renderCollection[namehash].main;
            if (slot != _main)
            {
                _main = slot;
                _invalid.Add(InvalidateType.Prefab);
            }
        }

        /// <summary>
        /// Any pending invalidation replaces the running coroutine with a new build, abandoning the
        /// old one part-way through. Each tick advances the coroutine by exactly one step.
        /// </summary>
        protected override void OnTick(ref ChildContext ctx)
        {
            check_renderdata();
            if (_animator)
                _ac.Update(_animator, entity.animCollection.main);
            if (_renderer)
                _sc.Update(_materials, _renderer, entity.shaderCollection.main);
            if (!_invalid.Empty())
                _process = build();
            if (_process != null)
            {
                if (!_process.MoveNext())
                    _process = null;
            }
        }

        /// <summary>
        /// The old mount is always removed first; loading gives up if visibility was lost
        /// meanwhile.
        /// </summary>
        private IEnumerator build()
        {
            // Cleared first, so the new build is not restarted on the next tick unless the slot
            // changes again.
            _invalid.Clear();
            IEnumerator e = remove();
            while (e.MoveNext())
                yield return null;
            // If the mount became invisible, only the removal is carried out.
            if (!mountVisible)
                yield break;
            var prefabLoader = new PrefabLoader();
            e = prefabLoader.Load(_main.prefab, AssetLife.Application);
            while (e.MoveNext())
                yield return null;
            if (!prefabLoader.prefab || !mountVisible)
                yield break;
            prefab = prefabLoader.prefab;
            var go = GameObjectPool.Get(prefab, LifeMode.SceneLife);
            GameObjectUtils.SetActive(go, true);
            _mountData = prefab.GetComponent<MountData_Dll>();
            // When an OnMount tree exists, it plays on a temporary entity placed at the origin
            // under the scene root. That entity is created with clear set to false, so disposing
            // it after the tree finishes leaves the object for mount_on to adopt.
            if (_mountData && _mountData.TryGet(OnMount, out var src))
            {
                go.transform.position = Vector3.zero;
                go.transform.SetParent(SceneCenter.rootTransform, false);
                _mount = create_temp(go, false);
                _mount.MoveTo(Vector3.zero);
                _mount.orientation = entity.orientation;
                var runner = new Aux_SceneTreeRunner(src.root);
                _mount.treeRunner = runner;
                _mount.Attach(runner);
                while (!runner.Done)
                    yield return null;
                mount_on(go);
                _mount.Dispose();
                _mount = null;
            }
            else
                mount_on(go);
        }

        /// <summary>
        /// Adopts the object as the model and parents it at the root's origin. The anim and shader
        /// mirrors are reset and filled immediately, so the first frame already matches the entity.
        /// </summary>
        private void mount_on(GameObject go)
        {
            model = go;
            transform.SetParent(root, false);
            transform.localPosition = Vector3.zero;
            _renderer = go.GetComponentInChildren<Renderer>();
            _animator = go.GetComponentInChildren<Animator>();
            _materials = _renderer.GetMaterials();
            AttachToBone();
            _ac.Reset();
            _ac.Update(_animator, entity.animCollection.main);
            _sc.Reset();
            _sc.Update(_materials, _renderer, entity.shaderCollection.main);
            stopSupport = false;
            Invoke();
        }

        private void remove_mount()
        {
            _renderer = null;
            model = null;
            _animator = null;
            _materials = null;
            Invoke();
        }

        public override bool IsRendering()
        {
            return model;
        }

        /// <summary>
        /// Used when a removal interrupts an OnMount that is still running. The mount tree is
        /// detached and the object is set to be cleared on dispose. The ByPass tree then plays and
        /// marks the temporary entity for disposal when it completes; without a ByPass tree, the
        /// entity is disposed at once.
        /// </summary>
        private void run_bypass()
        {
            var temp = _mount;
            _mount = null;
            if (temp.treeRunner!=null)
            {
                temp.Detach(temp.treeRunner);
                temp.treeRunner = null;
            }
            
            temp.render.clearObjectAsDisposed = true;
            if (_mountData && _mountData.TryGet(ByPass, out var src))
            {
                var run = new Aux_SceneTreeRunner(src.root);
                temp.Attach(run);
                run.completeEvent.AddListener(_ => temp.MarkWillDispose());
            }
            else
                temp.Dispose();
            remove_mount();
        }

        /// <summary>
        /// Without a model, nothing happens. Without mount data, the model is dropped immediately.
        /// Otherwise the OffMount tree plays on a temporary entity at the model's world position,
        /// and the coroutine waits until more than delayOff seconds of entity time have passed. For
        /// example, with delayOff 0.5 it keeps yielding until the elapsed time exceeds 0.5.
        /// </summary>
        private IEnumerator remove()
        {
            if (_mount != null)
            {
                run_bypass();
                yield break;
            }

            var md = _mountData;
            var go = model;
            _mountData = null;
            if (!go)
                yield break;
            if (!md)
            {
                remove_mount();
                yield break;
            }

            stopSupport = true;
            _removing = true;
            if (md.TryGet(OffMount, out var src))
            {
                transform.SetParent(SceneCenter.rootTransform, true);
                var temp = create_temp(go, true);
                temp.MoveTo(go.transform.position);
                temp.orientation = entity.orientation;
                var runner = new Aux_SceneTreeRunner(src.root);
                runner.completeEvent.AddListener(_ => temp.MarkWillDispose());
                temp.Attach(runner);
            }

            remove_mount();

            var start = entity.time.time;
            while (true)
            {
                if (entity.time.time - start > md.delayOff)
                    break;
                yield return null;
            }

            stopSupport = false;
            _removing = false;
        }

        /// <summary>
        /// The temporary entity shares the owner's nav layer, targets the owner as Current, takes
        /// the object's instance id as its runtime id, and is registered with EntityManager.
        /// </summary>
        private MountEntity create_temp(GameObject o, bool clear)
        {
            var temp = new MountEntity(o, clear) {navLayer = entity.navLayer};
            temp.targets = temp.targets.Set(TargetType.Current, entity);
            temp.runtimeId = o.GetInstanceID();
            EntityManager.Add(temp);
            return temp;
        }

        /// <summary>
        /// Temporary entity that carries a mount object while a tree plays. It has no physics.
        /// </summary>
        private class MountEntity : NativeEntity
        {
            internal SingleRenderer render;
            internal Aux_SceneTreeRunner treeRunner;
            
            internal MountEntity(GameObject o, bool clear)
            {
                render = new SingleRenderer(o) {clearObjectAsDisposed = clear};
                Attach(render);
                physicStatus = PhysicMode.None;
                entityType = EntityType.Temp;
            }
        }
    }
}
