using pure.assetdb;
using pure.database.tree;
using UnityEngine;

namespace game.mono.ai
{
    /// <summary>
    /// A tree source that names its tree in the tree assets (TreeFileUtils) instead of holding the
    /// tree's bytes as TreeData_Dll does. The tree is looked up on first use and kept; a name that
    /// no tree asset holds gives null and is looked up again on the next call.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class TreeAsset_Dll<T> : TreeSource<T> where T : TreeCore
    {
        [SerializeField] private string _treeName = string.Empty;

        private T _tree;

        public string treeName
        {
            get => _treeName;
            set
            {
                if (_treeName == value) return;
                _treeName = value;
                _tree = null;
            }
        }

        public override T GetControl()
        {
            if (_tree != null) return _tree;
            if (string.IsNullOrEmpty(_treeName)) return null;
            if (!TreeFileUtils.TryGet(_treeName, out _tree))
                Debug.LogError(name + " tree [" + _treeName + "] lost");
            return _tree;
        }
    }
}
