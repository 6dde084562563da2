/*
 * Owns a "space" GameObject, created under the space manager's world, that holds a portrait's 3D
 * content and its actions. RemoveAllChildren disposes the actions and returns each child to the
 * object pool. Dispose unregisters from the manager, empties the space and destroys its object.
 */
using pure.utils.memory;
using pure.utils.mathTools;
using UnityEngine;


namespace game.ui
{
    public partial class PortraitSpace3D
    {
        #region 字段

        private UIPortrait_Dll _portrait;
        private RectTransform _rectTransform;
        private IPortraitAct[] _actions;
        private UISpaceManager_Dll _manager;
        public Transform world { get; private set; }

        #endregion

        #region 渲染

        public PortraitSpace3D(UIPortrait_Dll portrait, UISpaceManager_Dll spaceManager)
        {
            _portrait = portrait;
            _rectTransform = portrait.rectTransform;
            _manager = spaceManager;
            // Parenting with worldPositionStays set to true keeps the new object's world
            // placement.
            GameObject go = new GameObject() {name = "space"};
            world = go.transform;
            world.SetParent(_manager.world, true);
        }

        #endregion

        #region 修改

        private void UpdateLayer(int ly)
        {
            world.SetLayerRecusive(ly);
        }

        public void RemoveAllChildren()
        {
            KillActions();
            if (!world) return;
            while (world.childCount > 0)
            {
                Transform child = world.GetChild(0);
                GameObjectPool.Back(child.gameObject);
                // If returning to the pool leaves the child under world, it is detached here.
                // Otherwise childCount would never fall and the loop would not end.
                if (child && child.parent == world) child.SetParent(null, false);
            }
        }

        #endregion

        private void KillActions()
        {
            if (_actions != null)
            {
                for (int i = 0; i < _actions.Length; i++) _actions[i].Dispose();

                // Clearing the array makes a second call do nothing.
                _actions = null;
            }
        }

        #region dispose

        /// <summary>
        /// The manager reference is cleared after removal, so a repeated Dispose does not
        /// unregister twice.
        /// </summary>
        public void Dispose()
        {
            if (_manager)
            {
                _manager.Remove(this);
                _manager = null;
            }

            RemoveAllChildren();
            if (world) GameObjectUtils.DestroyImmediate(world.gameObject);
        }

        #endregion
    }
}
