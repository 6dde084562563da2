/*
 * Base for a map icon tied to one scene object. It holds the icon's container, a rotatable flag
 * and a RectTransform, and the active flag drives that transform's GameObject. Enter places the
 * transform under the container. Exit returns the GameObject to the pool and clears the reference,
 * so later active changes and Enter calls no longer touch a GameObject. Subclasses assign
 * transform themselves and implement UpdateNow.
 */
using game.ai.entity;
using game.physic;
using pure.ticker;
using pure.ui;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    public abstract class MapIconBase : UIRendererBase, IMapIcon
    {
        [XLua.BlackList]
        public abstract bool UpdateNow(double now, IModelEntity host);

        public ISceneObject entity { get; }
        public RectTransform rectTransform => renderRoot as RectTransform;

        public MapContainer_Dll container { get; }

        public bool rotatable { get; }
        public RectTransform transform;
        private bool _active;
        private readonly int _moduleId;
        private bool _moduleOpen = false;

        /// <summary>
        /// Setting active changes the GameObject only when the value actually changes, and only
        /// while transform is set.
        /// </summary>
        protected bool active
        {
            get => _active;
            set
            {
                if (_active != value)
                {
                    _active = value;
                    if (transform)
                        GameObjectUtils.SetActive(transform.gameObject, value);
                }
            }
        }

        protected bool moduleOpen
        {
            get
            {
                // A module id of zero or less means the icon is not gated. Once the Data_Module
                // lookup succeeds, the true result is cached and the table is not queried again. A
                // failed lookup is repeated on every read.
                if (_moduleId <= 0) return true;
                if (_moduleOpen) return true;
                return _moduleOpen = pure.database.DataManager.ContainsByTypeId<int>("Data_Module", _moduleId);
            }
        }

        protected override Transform renderRoot => transform;

        protected MapIconBase(ISceneObject en, MapContainer_Dll con, bool rt, int moduleId)
        {
            this.entity = en;
            this.container = con;
            this.rotatable = rt;
            _moduleId = moduleId;
        }

        [XLua.BlackList]
        public virtual void Enter()
        {
            if (transform)
                transform.SetParent(container.container, false);
        }

        [XLua.BlackList]
        public virtual void Exit()
        {
            if (transform)
            {
                // The pooled GameObject is handed back first, then the reference is dropped so
                // this icon stops driving it.
                GameObjectPool.Back(transform.gameObject);
                transform = null;
            }
        }
    }
}
