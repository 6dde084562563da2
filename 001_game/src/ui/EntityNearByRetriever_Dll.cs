/*
 * Chooses a button prefab for a scene entity and loads it into a UICore. Setting entityId looks
 * the entity up through EntityManager. The prefab path comes from the entity's nearby data, or,
 * for DialogButton, from its NPC function panel. A load starts only when the path changes. The
 * path can also be set directly as the string value. The cached entity is dropped when it is
 * disposed or when EntityManager raises ClearCallback. On success the prefab goes to the UICore,
 * which is fully invalidated; an empty path or a failed load only logs.
 */
using game.ai.entity;
using game.manager;
using pure.assetdb;
using pure.stateMachine;
using pure.ui;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class EntityNearByRetriever_Dll : UIBehaviour, IUIElement,
        IValueField<long>, IValueField<string>
    {
        public enum ButtonSource
        {
            NearBy,
            DialogButton
        }

        /// <summary>
        /// -1 means no cached entity. It is reset on disposal and when the scene clears.
        /// </summary>
        private long _entityId;
        [SerializeField]
        private UICore _ui;
        public ButtonSource source;

        private string _prefab;
        private ISceneObject _entity;
        /// <summary>
        /// Starts true, so the first enable runs a load pass; for an empty path that pass only
        /// logs.
        /// </summary>
        private bool _isDirty = true;

        public long entityId
        {
            get { return _entityId; }
            // check_entity stores the id, so the getter returns the id that was passed even when
            // no entity was found.
            set { set_prefab(get_prefab(check_entity(value))); }
        }

        #region IValueField<string> Members

        void IValueField<string>.SetValue(string val)
        {
            set_prefab(val);
        }

        string IValueField<string>.GetValue()
        {
            return _prefab;
        }

        private void set_prefab(string val)
        {
            if (_prefab != val)
            {
                _prefab = val;
                _isDirty = true;
                start_load();
            }
        }

        #endregion

        /// <summary>
        /// Returns the cached entity when the id matches and the entity is not disposed. Otherwise
        /// it queries EntityManager. For a disposed entity, _entityId is reset to -1 first, so the
        /// lookup runs again for the same id.
        /// </summary>
        private ISceneObject check_entity(long id)
        {
            if (_entity != null)
                if (_entity.isDisposed)
                {
                    _entity = null;
                    _entityId = -1;
                }
            if (id == _entityId)
                return _entity;
            _entity = EntityManager.Find<ISceneObject>(id);
            _entityId = id;
            return _entity;
        }

        private string get_prefab(ISceneObject obj)
        {
            if (obj == null) return string.Empty;
            // For NearBy, the path is empty when nearby data is missing, inactive or hidden.
            if (source == ButtonSource.NearBy)
                return get_nearby_style(obj);
            return get_dialog_button(obj as IModelEntity);
        }

        private static string get_nearby_style(ISceneObject obj)
        {
            if (obj.nearbyData == null) return string.Empty;
            if (!obj.nearbyData.isActive || !obj.nearbyData.visible) return string.Empty;
            return obj.nearbyData.prefab;
        }

        /// <summary>
        /// Only an entity whose data is an Aux_Npc carrying an NpcFuncPanel_Dll extra yields a
        /// path.
        /// </summary>
        private static string get_dialog_button(IModelEntity en)
        {
            if (en == null) return string.Empty;
            var span = en.data as Aux_Npc;
            if (span == null) return string.Empty;
            var panel = span.GetExtraData<game.mono.data.npc.NpcFuncPanel_Dll>();
            if (panel != null)
                return panel.asset;
            return string.Empty;
        }

        protected override void Awake()
        {
            base.Awake();
            // Removing before adding keeps at most one subscription of this handler.
            EntityManager.ClearCallback -= on_scene_changed;
            EntityManager.ClearCallback += on_scene_changed;
        }

        private void on_scene_changed()
        {
            _entity = null;
            _entityId = -1;
        }

        protected override void OnEnable()
        {
            // Falls back to a UICore on the same object when none is assigned.
            if (!_ui)
            {
                _ui = GetComponent<UICore>();
            }
            start_load();
        }

        private void start_load()
        {
            // Loads run only while enabled; a change made while disabled stays dirty and loads in
            // OnEnable. A load still running for an older prefab is stopped, so it cannot apply last.
            if (isActiveAndEnabled && _isDirty)
            {
                _isDirty = false;
                StopAllCoroutines();
                StartCoroutine(load_process());
            }
        }

        private System.Collections.IEnumerator load_process()
        {
            // An empty path logs and leaves the UICore's current prefab in place.
            if (string.IsNullOrEmpty(_prefab))
            {
                error(_entity, _prefab);
                yield break;
            }
            var loader = new PrefabLoader();
            var e = loader.Load(_prefab, AssetLife.SceneLife);
            // Drives the loader's enumerator one step per frame. It stays dirty meanwhile, so a
            // load stopped by OnDisable starts again in OnEnable.
            _isDirty = true;
            while (e.MoveNext())
                yield return null;
            _isDirty = false;
            if (!loader.prefab)
            {
                error(_entity, _prefab);
                yield break;
            }
            // _ui must be set by now. OnEnable assigns it when a UICore is found.
            _ui.prefab = loader.prefab;
            _ui.Invalidate(InvalidateType.All);
        }

        /// <summary>
        /// Logs only for model entities, so a missing path for any other entity is silent.
        /// </summary>
        private static void error(IEntity en, string prefab)
        {
            var cmp = en as IModelEntity;
            if (cmp != null)
            {
                var model = cmp.GetAttach<RendererCore>()?.model;
                Debug.LogError($"{en} :{model}button style [{prefab}] lost");
            }
        }

        protected override void OnDisable()
        {
            // A load stopped mid-way is still dirty, so re-enabling restarts it.
            StopAllCoroutines();
        }

        #region IValueField<long> Members

        void IValueField<long>.SetValue(long val)
        {
            entityId = val;
        }

        long IValueField<long>.GetValue()
        {
            return _entityId;
        }

        #endregion

        /// <summary>
        /// Unsubscribes from the static event so EntityManager stops calling this destroyed object.
        /// </summary>
        protected override void OnDestroy()
        {
            EntityManager.ClearCallback -= on_scene_changed;
            base.OnDestroy();
        }
    }
}
