using System;
using game.ai.dialog;
using pure.database.tree;
using pure.stateMachine;
using UnityEngine;
using XLua;

namespace game.mono.ai
{
    /// <summary>
    /// An NPC's dialogue: a dialog tree kept as bytes on the component, parsed once, and handed to
    /// Lua as a table. It attaches to the NPC's entity so the dialogue can be found from it.
    /// </summary>
    public abstract class NpcDialogData_Dll : MonoBehaviour, IAuxiliary
    {
        [SerializeField] [HideInInspector] private byte[] _data = new byte[0];

        private DialogRoot _root;

        [BlackList]
        public void SetData(byte[] val)
        {
            _data = val;
            _root = null;
        }

        /// <summary>
        /// The dialogue as a Lua table; null when there is none or it does not parse.
        /// </summary>
        public LuaTable GetData()
        {
            if (_root == null)
            {
                if (_data == null || _data.Length == 0)
                {
                    return null;
                }
                try
                {
                    _root = Bin2Tree.Read<DialogRoot>(_data, name);
                }
                catch (Exception e)
                {
                    Debug.LogError(name + " dialog parse error\r\n" + e.Message);
                    return null;
                }
            }
            return _root?.ToLua();
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
        }

        void IAuxiliary.Enter()
        {
        }

        void IAuxiliary.Exit()
        {
        }
    }
}
