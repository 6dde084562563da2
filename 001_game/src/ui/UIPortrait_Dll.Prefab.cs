using UnityEngine;

namespace game.ui
{
    public abstract partial class UIPortrait_Dll
    {
        /// <summary>
        /// The 3D space is rebuilt for the new prefab and handed to the space manager, which
        /// renders it after each frame; without a prefab or a manager there is none.
        /// </summary>
        private void DrawPrefab()
        {
            DestroySpace();
            if (!_prefab3D || !spaceManager) return;
            _space = new PortraitSpace3D(this, spaceManager);
            _space.Show(_prefab3D, lifeMode);
            spaceManager.Add(_space);
        }
    }
}
