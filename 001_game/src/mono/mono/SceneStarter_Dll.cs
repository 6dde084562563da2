using System;
using System.Collections.Generic;
using game.ai;
using game.ai.entity;
using game.ai.scenetree;
using game.manager;
using game.mono.ai;
using game.mono.data.npc;
using game.mono.isometric;
using game.physic;
using pure.ticker;
using pure.utils.debug;
using pure.utils.memory;
using pure.refactor;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace game.mono.mono
{
    public abstract class SceneStarter_Dll : MonoBehaviour
    {
        #region 收集 拆卸

        [HideInInspector] public AwakableMono[] awakeList = Array.Empty<AwakableMono>();

        [HideInInspector] public NpcInstance_Dll[] npcs = Array.Empty<NpcInstance_Dll>();
        [HideInInspector] public IsoCanvas_Dll[] canvasList = Array.Empty<IsoCanvas_Dll>();

        [HideInInspector] public GameObject[] pooling = new GameObject[0];

        [PropertyDescriptor("初始化行为树")] public SceneActData_Dll action;

        [PropertyDescriptor("对象池尺寸")] public int poolSize = 1;

        #endregion

        public bool done { get; private set; }

        public void StartAction()
        {
            if (action)
            {
                var tree = action.GetControl();
                if (tree != null)
                {
                    GameTicker.mainThreadSceneLife.Add(new Runner(tree));
                }
            }
        }

        public void PreInit()
        {
            foreach (var o in pooling)
            {
                if (!o)
                {
                    GlobalLogger.Error($"{name} pooling list lost", this);
                    continue;
                }

                GameObjectPool.PreInstantiate(o, LifeMode.SceneLife, poolSize);
            }

            for (var index = 0; index < awakeList.Length; index++)
            {
                var awaker = awakeList[index];
                if (!awaker)
                {
                    GlobalLogger.Error($"{this}:{name} awake list lost", this);
                    continue;
                }

                awaker.OnSceneStart();
            }

            done = true;
        }

        public void PostInit()
        {
            for (var index = 0; index < canvasList.Length; index++)
            {
                var canvas = canvasList[index];
                if (!canvas)
                {
                    GlobalLogger.Error($"{this}:{name} canvas list lost", this);
                    continue;
                }

                canvas.OnSceneStart();
            }

            StartAction();
        }

        private class Runner : ITicker
        {
            private SceneActRunner_Normal _tree;
            private readonly SceneActRoot _source;

            internal Runner(SceneActRoot source)
            {
                _source = source;
            }

            void ITicker.Tick(double now)
            {
                if (SceneCenter.followTarget is IModelEntity player)
                {
                    if (_tree == null)
                    {
                        _tree = new SceneActRunner_Normal(_source);
                        _tree.SetEntity(player);
                        _tree.Enter();
                    }

                    _tree.Tick(now);
                    if (_tree.Done)
                    {
                        GameTicker.mainThreadSceneLife.Remove(this);
                    }
                }
            }
        }
    }
}
