/*
 * Drives one named child model of a composite renderer, tick by tick. It compares the render slot
 * stored under this child's name hash with the last one seen, and on a change it starts a build
 * coroutine that OnTick advances one step per tick. The build either takes over an existing scene
 * NPC instance or loads a prefab and takes a pooled copy. It then applies skin variants, NPC info,
 * bone attachment, renderer and material lists and component lookups. Every tick afterwards pushes
 * shader and animator collections onto the cached objects and switches renderers on or off from
 * entity and mask visibility.
 */
using System.Collections;
using System.Collections.Generic;
using game.manager;
using game.mono.data;
using game.mono.data.npc;
using game.mono.avatar;
using pure.assetdb;
using pure.scene.asset;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using pure.utils.color;

namespace game.ai.entity
{
    public class ChildRenderer : ChildRendererCore
    {
        /// <summary>
        /// Last slot seen; check_renderdata compares it with the collection's current slot and
        /// marks the render invalid when they differ.
        /// </summary>
        private RenderSlot _main;
        /// <summary>
        /// Filled by build_variant; played when rendering turns visible and stopped when it turns
        /// hidden.
        /// </summary>
        private readonly SkinBoneEffect _skinEffect = new SkinBoneEffect();
        private Animator _animator;
        private NpcInstance_Dll _inst;
        private FxBulletPrefab_Dll _fx;
        private readonly ShaderCollection.Collection _sc = new ShaderCollection.Collection();
        private readonly AnimCollection.Collection _ac = new AnimCollection.Collection();
        private Transform _sceneParent;
        /// <summary>
        /// Pending rebuild flags: check_renderdata adds Render, and build clears every flag on its
        /// first step so the same change does not restart it.
        /// </summary>
        private InvalidateCache _invalid;
        /// <summary>
        /// Decides how RemoveModel gives the model back: Scene objects are reparented and
        /// deactivated, Pool objects go through base.RemoveModel.
        /// </summary>
        private gameobject_source _source = gameobject_source.Pool;
        /// <summary>
        /// Last applied enabled state; newly built renderers copy it directly, because
        /// update_render_visible only acts when the computed state differs from it.
        /// </summary>
        private bool _rendering = true;
        private readonly List<Renderer> _renderers = new List<Renderer>();
        private readonly List<Material> _materials = new List<Material>();
        /// <summary>
        /// Build coroutine in progress, or null when idle.
        /// </summary>
        private IEnumerator _process;

        public override ColorMatrix colorTransform { get; set; }

        //依赖于RenderCollection设置当前绘制数据，所以需要优先安排
        private void check_renderdata()
        {
            // namehash is set from name in Enter, so this lookup is only valid after Enter.
            var newData = entity.renderCollection[namehash].main;
            if (newData != _main)
            {
                _main = newData;
                _invalid.Add(InvalidateType.Render);
            }
        }

        private void update_shader()
        {
            if (_renderers.Count > 0)
            {
                // Skipped until a build has gathered renderers; the collection receives both the
                // renderers and their materials.
                _sc.Update(_materials, _renderers, entity.shaderCollection.main);
            }
        }

        private void update_animator()
        {
            if (_animator)
            {
                // With AnimatorSync the child follows the entity's main collection, otherwise the
                // one stored under its own name; a null result leaves the animator untouched.
                AnimCollection.Collection collection = (setting & ChildRendererSetting.AnimatorSync) != 0 ? entity.animCollection.main : entity.animCollection[name];
                if (collection!=null)
                {
                    _ac.Update(_animator, collection);
                }
            }
        }

        private void update_bone_visible()
        {
            // This base-class flag gates bone replacement and bone links in the base tick.
            this.visible = entity.shaderCollection.GetVisible(namehash);
        }

        //显示/隐藏Renderer组件
        private void update_render_visible()
        {
            var visible = entity.visible && entity.shaderCollection.GetMaskVisible(namehash);
            // Returning on no change keeps renderers, fx and skin effects from being toggled every
            // tick, and notifies the parent only on a real change.
            if (visible == _rendering)
                return;
            _rendering = visible;
            foreach (var render in _renderers)
            {
                render.enabled = visible;
            }
            if (_fx) _fx.SetActive(visible);
            if (visible)
            {
                _skinEffect.Play();
            }
            else
            {
                _skinEffect.Stop();
            }
            Invoke();
        }

        protected override void OnTick(ref ChildContext ctx)
        {
            // Runs first so a changed slot restarts the build in this same tick. A new
            // invalidation replaces _process, dropping any half-finished build.
            check_renderdata();
            if (_invalid.Contains(InvalidateType.Render))
            {
                _process = build();
            }
            // The first MoveNext runs build up to its first yield; false means it finished or
            // broke out.
            if (_process!=null && !_process.MoveNext())
            {
                _process = null;
            }
            // These run every tick even while a load is pending, acting on whatever renderers and
            // animator are cached.
            update_shader();
            update_animator();
            update_bone_visible();
            update_render_visible();
        }

        private IEnumerator build()
        {
            
            _invalid.Clear();
            NpcInstance_Dll inst;
            // A DisplayInstance slot names an existing NpcInstance by the id held in its prefab
            // field, and that object is used in place. Both error exits happen before RemoveModel,
            // so the old model stays.
            if (_main.rdisplay == RenderDisplay.DisplayInstance)
            {
                //build instance
                var id = _main.prefab.ToLong();
                if (!NpcInstance_Dll.TryGetInstance(id, out inst))
                {
                    GlobalLogger.Error($"{id} is not npc instance");
                    yield break;
                }
                // Unity's implicit bool is false for destroyed objects, so this rejects an
                // instance that was found but destroyed.
                if (!inst)
                {
                    GlobalLogger.Error($"NpcInstance {id} has been Destoryed");
                    yield break;
                }
                RemoveModel();
                model = inst.body ? inst.body : inst.gameObject;
                parent.name = model.gameObject.name;
                _source = gameobject_source.Scene;
                // Remembered so remove_inst can put the object back under its scene parent.
                _sceneParent = model.transform.parent;
                if (!model.GetComponent<GameObjectPoolDebug>())
                {
                    var debugger= model.AddComponent<GameObjectPoolDebug>();
                    debugger.message = $"npcinstance:{id}";
                }
            }
            else
            {
                var loader = new PrefabLoader();
                //remove
                RemoveModel();
                // The InstantLoad setting picks Read over Load; each step of the chosen enumerator
                // yields one tick.
                var model_data = (instantLoad) ? loader.Read(_main.prefab) : loader.Load(_main.prefab);
                while (model_data.MoveNext())
                {
                    yield return null;
                }
                // A failed load leaves no model, since RemoveModel has already run.
                if (!loader.prefab)
                {
                    yield break;
                }
                model = GameObjectPool.Get(loader.prefab); //model
                _source = gameobject_source.Pool;
                // May be null when the prefab has no NpcInstance; build_npcinfo then does nothing.
                inst = model.GetComponent<NpcInstance_Dll>(); //instance
                prefab = loader.prefab;
            }
            GameObjectUtils.SetActive(model, true);
            build_variant();
            build_npcinfo(inst);
            _animator = model.GetComponentInChildren<Animator>();
            AttachToBone();
            Invoke();
            // Renderers and materials are gathered only after the variant build and bone
            // attachment, so the lists reflect the model after those steps.
            _renderers.Clear();
            _materials.Clear();
            model.GetComponentsInChildren(_renderers);
            foreach (var renderer in _renderers)
            {
                _materials.AddRange(RuntimeObject.GetMaterials(renderer));
            }
            foreach (var renderer in _renderers)
            {
                renderer.enabled = _rendering;
            }
            _fx = model.GetComponent<FxBulletPrefab_Dll>();
            if (_fx) _fx.SetActive(_rendering);
            FetchComponent(model);
            // Resetting before the update makes both collections apply fully to the new model.
            _sc.Reset();
            _ac.Reset();
            update_shader();
            update_animator();
            clear_dropdata();
            _process = null; //处理完成
        }
        //根据Variant创建部件
        private void build_variant()
        {
            // Effects from the previous model are cleared before the builder fills the set again.
            _skinEffect.Clear();
            new SkinVariantBuilder
            {
                obj = model,
                variant = _main.variant,
                effects = _skinEffect
            }.Execute();
            _skinEffect.Play();
        }

        private void build_npcinfo(NpcInstance_Dll inst)
        {
            // Entity data gets the instance only if it implements IAux_NpcData; the stored _inst
            // is released again in RemoveModel.
            if (inst)
            {
                var helper = this.entity.data as IAux_NpcData;
                helper?.SetNpcInfo(inst);
                _inst = inst;
                entity.shaderCollection.maskable = inst.initData.maskable;
            }
        }
        //清理掉DropData组件，因为这些对象不需要在渲染显示时需要
        private void clear_dropdata()
        {
            // Only models carrying DropData have their bone's prefab reference cleared.
            if (model.GetComponent<DropData_Dll>())
            {
                var bone = model.GetComponent<FbxBone_Dll>();
                if (bone) bone.prefab = null;
            }
        }

        private void remove_inst()
        {
            // The model is cleared and the parent notified before the object returns to its scene
            // parent, deactivated instead of pooled.
            var m = model;
            model = null;
            Invoke();
            if (m)
            {
                m.transform.SetParent(_sceneParent);
                _sceneParent = null;
                GameObjectUtils.SetActive(m, false);
            }
        }

        public override bool IsRendering()
        {
            return _rendering && model;
        }

        public override void GetMaterials(List<Material> to)
        {
            if (_materials != null)
            {
                to.AddRange(_materials);
            }
        }

        protected override void RemoveModel()
        {
            ClearReplace();
            prefab = null;
            _skinEffect.Clear();
            _materials.Clear();
            if (_animator)
            {
                _animator.speed = 1;
                _animator = null;
            }
            foreach (var render in _renderers)
            {
                if (render)
                {
                    render.enabled = true;
                }
            }
            _renderers.Clear();
            if (_inst)
            {
                _inst.Release();
                _inst = null;
            }
            if (_source == gameobject_source.Scene)
            {
                remove_inst();
                return;
            }
            base.RemoveModel();
        }

        private enum gameobject_source
        {
            Pool,
            Scene
        }
    }
}
