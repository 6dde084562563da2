/*
 * Shows a pooled prefab at the entity's position while the entity is focused or selected,
 * depending on the mode flags. Draw combines the flags, and set_focus swaps the pooled instance
 * only when the state changes. Update keeps the instance on the entity, and OnDisable returns it
 * to the pool. SetEntity must be called before focus turns on, because the spawn position is read
 * from the entity.
 */
using game.ai.entity;
using game.physic;
using pure.scene.asset;
using pure.utils.memory;
using UnityEngine;

namespace mono.model
{
    public class FocusBaseEffect : MonoBehaviour, IRendererModifier
    {
        public GameObject prefab;
        public EntitySelectMode mode = EntitySelectMode.Select;
        private IModelEntity _entity;
        private GameObject _go;
        private bool _focus;

        public void SetEntity(IModelEntity entity)
        {
            _entity = entity;
        }

        private void set_focus(bool val)
        {
            // Draw may report the same state many times, but only a change of state touches the
            // pool.
            if (_focus == val)
                return;

            _focus = val;

            // The old instance goes back to the pool before a new one is taken, so at most one is
            // ever out.
            if (_go)
            {
                GameObjectPool.Back(_go);
                _go = null;
            }

            if (!val)
                return;

            // The pooled object is taken with scene lifetime; if it carries an FxBulletPrefab_Dll,
            // that effect is played.
            _go = GameObjectPool.Get(prefab, LifeMode.SceneLife);

            var fx = _go.GetComponent<FxBulletPrefab_Dll>();
            if (fx)
                fx.Play();

            GameObjectUtils.SetActive(_go, true);
            _go.transform.position = _entity.position;
        }

        private void Update()
        {
            if (_go && _entity is not null)
                _go.transform.position = _entity.position;

        }

        void IRendererModifier.Draw(RendererCore render, bool focus, bool selected)
        {
            if (!prefab)
                return;

            bool val = false;

            // With mode Select, focus true and selected false gives false; with Focus|Select,
            // either flag gives true.
            if ((mode & EntitySelectMode.Focus) != 0)
                val |= focus;

            if ((mode & EntitySelectMode.Select) != 0)
                val |= selected;

            set_focus(val);
        }

        /// <summary>
        /// The instance is returned on disable, but _focus is left unchanged.
        /// </summary>
        private void OnDisable()
        {
            if (_go)
            {
                GameObjectPool.Back(_go);
                _go = null;
            }
        }
    }
}
