/*
 * Draws an entity label from a pooled prefab. The label shows only while the entity is neither
 * dead nor inactive and, when a module id is given, only while the Data_Module table contains that
 * id.
 */
using game.lua;
using pure.database;
using pure.stateMachine;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using game.mono.data;

namespace game.ai.entity
{
    public sealed class ModuleLimiteLabel : LabelBase
    {
        private readonly GameObject _prefab;
        private readonly int _moduleId;

        /// <summary>
        /// Also hidden whenever the base class says not to render.
        /// </summary>
        protected override bool shouldRender
        {
            get
            {
                if (!base.shouldRender)
                    return false;
                if (entity.mode == ActionMode.Dead || entity.mode == ActionMode.InActivate)
                    return false;
                // -1 means no module restriction.
                if (_moduleId == -1)
                    return true;
                return DataManager.ContainsByTypeId<int>("Data_Module", _moduleId);
            }
        }

        /// <summary>
        /// Fixed priority of 100 relative to other labels.
        /// </summary>
        public override int priority => 100;

        public ModuleLimiteLabel(GameObject prefab, int moduleId)
        {
            _prefab = prefab;
            _moduleId = moduleId;
        }

        /// <summary>
        /// Rebuilds the label only when the Visible state has been invalidated, not every draw.
        /// </summary>
        protected override void OnDraw()
        {
            if (IsInvalidate(InvalidateType.Visible))
                draw_style();
        }

        /// <summary>
        /// The previous instance goes back to the pool before a new one is taken, so repeated
        /// redraws do not accumulate objects. The new object is named after the entity.
        /// </summary>
        private void draw_style()
        {
            if (transform)
                GameObjectPool.Back(transform.gameObject);
            if (_prefab)
            {
                var go = GameObjectPool.Get(_prefab, LifeMode.SceneLife);
                transform = go.GetComponent<RectTransform>();
                go.SetActive(true);
                go.name = "label_" + entity.name;
            }
        }

        protected override void OnEnter()
        {
        }

        protected override void OnUpdate(double now)
        {
        }

        protected override void OnExit()
        {
        }
    }
}
