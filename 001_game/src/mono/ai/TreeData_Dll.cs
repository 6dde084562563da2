/*
 * Holds a tree serialized as bytes and builds the runtime tree on demand. While playing,
 * GetControl parses once per content hash and shares the result through a static cache that
 * EntityManager's clear callback empties; each component also keeps its own reference. Outside
 * play it parses fresh on each call and logs errors instead of throwing. TreeSource records
 * instance ids in Awake and, when parseOnAwake is set, builds the tree at scene start.
 */
using System;
using System.Collections.Generic;
using pure.database.tree;
using pure.ticker;
using game.manager;
using game.mono.mono;
using UnityEngine;
using XLua;

namespace game.mono.ai
{
    [DisallowMultipleComponent]
    public abstract class TreeData_Dll<T> : TreeSource<T>, ITreeData where T : TreeCore
    {
        [SerializeField] [HideInInspector] private byte[] _data = new byte[0];

        [SerializeField] [HideInInspector] private string _content = string.Empty;

        /// <summary>
        /// Shared by every component of the same T; components with equal content hash get one tree
        /// instance, carrying the key and id of whichever parsed first.
        /// </summary>
        private static readonly Dictionary<int, T> m_cache = new Dictionary<int, T>();
        [BlackList] public string content { get => _content; set => _content = value; }

        [SerializeField] [HideInInspector] private int _contentHash;

        static TreeData_Dll()
        {
            EntityManager.ClearCallback += clear;
        }

        private static void clear()
        {
            m_cache.Clear();
        }

        private T _tree;

        public override T GetControl()
        {
            // Parses fresh only when neither the game ticker nor the player is running, so those
            // calls never read or fill the shared cache.
            if (!GameTicker.playing && !Application.isPlaying)
            {
                return read_source();
            }

            // Kept per component; a later SetData or SetContentHash does not replace it.
            if (_tree != null)
            {
                return _tree;
            }

            // Lookup uses only the hash from SetContentHash, not the bytes, so the hash has to
            // change whenever the data does.
            if (!m_cache.TryGetValue(_contentHash, out var val))
            {
                val = Bin2Tree.Read<T>(_data, name);
                val.treeSourceKey = name;
                val.treeSourceId = gameObjectInstanceId;
                m_cache.Add(_contentHash, val);
            }
            else
            {
                Debug.Log("reuse :" + name + " " + val.treeSourceKey);
            }

            _tree = val;

            return val;
        }

        //1 data is null 2 error parse.
        private T read_source()
        {
            if (_data == null)
            {
                Debug.LogError(name + " has no data");
                return default;
            }

            try
            {
                return Bin2Tree.Read<T>(_data, name);
            }
            catch (Exception e)
            {
                Debug.LogError(name + " parse error\r\n" + e.Message);
            }

            return default;
        }

        [BlackList]
        public void SetData(byte[] val)
        {
            this._data = val;
        }

        public void SetContentHash(int value)
        {
            _contentHash = value;
        }

        string ITreeData.name => name;
    }

    public abstract class TreeSource<T> : AwakableMono where T : TreeCore
    {
        public bool parseOnAwake;

        public int gameObjectInstanceId { get; private set; }
        public int selfInstanceId { get; private set; }

        protected void Awake()
        {
            gameObjectInstanceId = this.gameObject.GetInstanceID();
            selfInstanceId = this.GetInstanceID();
        }

        public abstract T GetControl();

        /// <summary>
        /// Sealed, so subclasses cannot change the scene-start hook, which only triggers the eager
        /// parse.
        /// </summary>
        public sealed override void OnSceneStart()
        {
            if (parseOnAwake) GetControl();
        }
    }
}
