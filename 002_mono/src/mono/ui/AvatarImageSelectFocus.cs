/*
 * Shows a pooled copy of a prefab under an AvatarImage3D's root transform while selected, and
 * returns it to the pool when deselected or disabled. Selection comes in through
 * IFocusEffect.OnSelect or through IValueField<bool>.SetValue. Both go through set_selected, which
 * ignores a value equal to the current one.
 */
using game.ui;
using pure.ui;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace mono.ui
{
    public class AvatarImageSelectFocus : UIBehaviour, IFocusEffect, IValueField<bool>
    {
        public GameObject prefab;
        public AvatarImage3D image;
        private GameObject _go; // 生成物
        private bool _selected;
        void IFocusEffect.OnSelect(bool val)
        {
            set_selected(val);
        }

        void set_selected(bool val)
        {
            // The selected state is stored before the prefab and image checks, so it is kept even
            // when nothing can be shown.
            if (_selected == val)
                return;
            _selected = val;
            if (prefab == null)
                return;
            if (image == null)
                return;
            remove_obj();
            if (val)
            {
                _go = GameObjectPool.Get(prefab);
                Transform root = image.rootTransform;
                if (root != null)
                {
                    // Passing false keeps local values, then the world position is snapped to the
                    // root; when root is null, the pooled object is held but neither parented nor
                    // activated.
                    _go.transform.SetParent(root, false);
                    _go.transform.position = root.position;
                    GameObjectUtils.SetActive(_go, true);
                }
            }
        }

        void remove_obj()
        {
            if (_go != null)
                GameObjectPool.Back(_go);
            _go = null;
        }

        /// <summary>
        /// A selection kept over a disable shows its object again.
        /// </summary>
        protected override void OnEnable()
        {
            if (!_selected || _go != null)
                return;
            // Clearing _selected lets set_selected get past its repeat check and create the object
            // again.
            _selected = false;
            set_selected(true);
        }

        protected override void OnDisable()
        {
            // Returns the object to the pool but keeps _selected, which OnEnable uses to bring it
            // back.
            remove_obj();
        }

        // 用于反射赋值
        void IValueField<bool>.SetValue(bool val)
        {
            set_selected(val);
        }

        bool IValueField<bool>.GetValue()
        {
            return _selected;
        }
    }
}
