/*
 * Turns a scene-placed NPC into a runtime model entity and keeps a static registry of live
 * instances. OnSceneStart registers the component and hides its body. Make later builds a
 * CharacterEntity from the body transform, physics and npc data, attaches the NPC, physics, state
 * machine, dialog, function labels and map icon, and then adds it to the entity manager. OnDestroy
 * removes the registry entry, TryGet and TryGetInstance search that registry, and Release drops
 * the entity so a later Make can rebuild it.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.ai.personality;
using game.mono.ai;
using game.mono.interfaces;
using game.mono.mono;
using game.mono.range;
using game.ui;
using pure.refactor;
using pure.stateMachine.machine;
using pure.utils.debug;
using pure.utils.memory;
using System.Collections.Generic;
using UnityEngine;

namespace game.mono.data.npc
{
    /// <summary>
    /// NPC主体
    /// </summary>
    public abstract class NpcInstance_Dll : MonoBehaviour, IAwaker, IEntityRetriver
    {
        /// <summary>
        /// Shared by all instances; filled in OnSceneStart and emptied in OnDestroy, so it only
        /// holds NPCs whose scene has started and that had npcData then.
        /// </summary>
        private static readonly List<NpcInstance_Dll> m_npc_list = new List<NpcInstance_Dll>();

        #region fields
        
        /// <summary>
        /// 实例ID, 编辑器自动维护
        /// </summary>
        [ComponentGUID]
        public long id;

        /// <summary>
        /// NPC类型
        /// </summary>
        public NpcType npcType = NpcType.Npc;
        
        /// <summary>
        /// NPC 信息
        /// </summary>
        public NpcData_Dll npcData;

        /// <summary>
        /// 激活模式
        /// </summary>
        public ActivateMode amode = ActivateMode.Server;
        
        /// <summary>
        /// NpcThink
        /// </summary>
        public SourceThink[] thinks = new SourceThink[0];
        
        /// <summary>
        /// NpcScene
        /// </summary>
        public SourceScene[] actions = new SourceScene[0];
        
        /// <summary>
        /// Buff
        /// </summary>
        public SourceBuff[] buffs = new SourceBuff[0];
        
        public NpcPropertyUnit[] properties = new NpcPropertyUnit[0];

        /// <summary>
        /// 殴打辅助测试
        /// </summary>
        public AssistData assist = new AssistData();
        
        /// <summary>
        /// 剧情掉落
        /// </summary>
        public NpcBag bag;
        
        /// <summary>
        /// 物理数值
        /// </summary>
        public PhysicData_Dll physicData;

        public Range_Npc[] rangeSetting = new Range_Npc[0];
        
        /// <summary>
        /// 激活时初始化变量
        /// </summary>
        public NpcInitData initData = new NpcInitData();

        /// <summary>
        /// 对话
        /// </summary>
        public NpcDialogData_Dll speakData;
        
        /// <summary>
        /// 地图显示
        /// </summary>
        public MapIconGenBase mapIcon;
        
        /// <summary>
        /// 附加信息
        /// </summary>
        public NpcLabel[] extraLabels = new NpcLabel[0];

        /// <summary>
        /// 运行时生成脚本
        /// </summary>
        public MachineSource machineData;

        public SightData sight;

        /// <summary>
        /// 不会调用Awake, 需要时才初始化Play, 延迟NPC对主线程的消耗
        /// </summary>
        public bool autoCreate = true;

        /// <summary>
        /// 渲染实体 & 碰撞检测
        /// </summary>
        public GameObject body;
        
        public GameObject sidePosition;
        
        public NearbyData nearbyData;
        
        /// <summary>
        /// NPC 功能
        /// </summary>
        public NpcFuncData[] extraDatas;

        /// <summary>
        /// NPC集群时附加分组配置, 自动驾驶载具相关
        /// </summary>
        public EscapeGroup_Dll escapeGroup;

        /// <summary>
        /// 渲染角度限制
        /// </summary>
        public RenderAngleLimite renderAngle;
        
        public float rebirthDuration;
        
        /// <summary>
        /// 是否输出调试信息
        /// </summary>
        public bool isDebuging;
        
        #endregion

        #region API
        /// <summary>
        /// Null until Make succeeds and again after Release; Make uses it as its guard against
        /// building twice.
        /// </summary>
        public IModelEntity entity { get; set; }

        /// <summary>
        /// 根据Npc编号搜寻
        /// </summary>
        /// <param name="npcId">NPC编号</param>
        /// <param name="npc"></param>
        /// <returns>搜寻成功与否</returns>
        public static bool TryGet(int npcId, out NpcInstance_Dll npc)
        {
            npc = null;
            // Linear search that returns the first registered NPC whose npcData has the given
            // npcId, so when several NPCs share a data asset only one is found.
            foreach (var n in m_npc_list)
            {
                if (n.npcData.npcId == npcId)
                {
                    npc = n;
                    return true;
                }
            }
            return false;
        }
        
        public static bool TryGetInstance(long instId, out NpcInstance_Dll npc)
        {
            npc = null;
            // Matches on the component's own id field, which is per instance, rather than on the
            // npc data.
            foreach (var n in m_npc_list)
            {
                if (n.id == instId)
                {
                    npc = n;
                    return true;
                }
            }
            return false;
        }
        
        public void OnSceneStart()
        {
            // An NPC without npcData is logged and never registered, which keeps TryGet from
            // meeting a null npcData.
            if (!npcData)
            {
                GlobalLogger.Error(name + " has no npcData");
                return ;
            }

            m_npc_list.Add(this);
            
            // 预设状态下隐藏身体
            GameObjectUtils.SetActive(body ? body : gameObject, false);
        }

        /// <summary>
        /// Only clears the entity reference; nothing is detached or unregistered here.
        /// </summary>
        public void Release()
        {
            entity = null;
        }
        
        public void Make()
        {
            // Calling Make again while an entity exists does nothing; both npcData and physicData
            // are required before anything is built.
            if (entity != null)
            {
                return;
            }
            if (!npcData)
            {
                GlobalLogger.Error(name + " has no npcData");
                return ;
            }

            if (!physicData)
            {
                GlobalLogger.Error(name + " has no physicData");
                return;
            }

            // Position, yaw, name and runtime id all come from body when it is assigned, otherwise
            // from this gameObject.
            GameObject _go = body ? body : gameObject;

            entity = new CharacterEntity
            {
                id = id,
                orientation = _go.transform.eulerAngles.y,
                name = _go.name,
                rvo = physicData.rvoData,
                relation = npcData.relation,
                runtimeId = _go.GetInstanceID() // 恢复到预制状态需保存guid, 由编辑器静态化
            };
            entity.MoveTo(_go.transform.position);
            entity.speed = physicData.speed;
            entity.entityType = EntityType.Npc;
            if (sidePosition)
            {
                entity.Attach(new Aux_SidePosition(sidePosition.transform));
            }
            
            // 需要首先添加
            entity.Attach(new Aux_Npc()).Set(this).Set(initData).Set(npcData);
            // The chained Set calls hand Aux_Npc this instance, initData and npcData; the physics
            // auxiliary is attached only after it.
            entity.Attach(new Aux_Physic());

            if (machineData)
            {
                // The instance id comes from this component's gameObject, not from body.
                var _control = machineData.GetControl();
                entity.runtimeController.instanceID = gameObject.GetInstanceID();
                entity.runtimeController.ChangeSource(_control);
            }
            
            if (speakData)
            {
                entity.Attach(speakData);
            }

            // Null entries in extraDatas are logged by assert_npcfunc and skipped; each remaining
            // function adds its own head label.
            if (extraDatas != null && extraDatas.Length != 0)
            {
                for (int i = 0; i < extraDatas.Length; ++i)
                {
                    var extra = extraDatas[i];
                    if (assert_npcfunc(extra))
                    {
                        extra.AddLabel(entity);
                    }
                }
            }
            
            if (mapIcon)
            {
                // The entity is registered on the map only when a map icon generator is set.
                entity.mapGenerator = mapIcon;
                global::game.ui.MapManager.Add(entity);
            }
            
            // Registration and Initialize come before the awaker, so any NpcAwaker_Dll on this
            // object applies its mode, visibility and interactivity after initialisation.
            global::game.manager.EntityManager.Add(entity);
            entity.Initialize();

            var awaker = GetComponent<NpcAwaker_Dll>();
            if (awaker)
            {
                awaker.Setup(entity);
            }
        }
        
        public IModelRenderer CreateRenderer(GameObject go, bool clearObjectAsDisposed)
        {
            // A renderer factory found on this object or its children takes priority; otherwise a
            // SingleRenderer is built over go with the first Animator under it.
            var handle = GetComponentInChildren<IRendererFactory>();
            if (handle != null)
            {
                return handle.Create(go, clearObjectAsDisposed);
            }
            return new SingleRenderer(go, go.GetComponentInChildren<Animator>())
            {
                clearObjectAsDisposed = clearObjectAsDisposed
            };
        }

        #endregion

        /// <summary>
        /// Unity's overloaded bool test also treats destroyed components as missing.
        /// </summary>
        private bool assert_npcfunc(NpcFuncData nd)
        {
            if (!nd)
            {
                Debug.LogError(name + " extra data lost", gameObject);
                return false;
            }

            return true;
        }

        private void OnDestroy()
        {
            if (isDebuging)
            {
                GlobalLogger.Warn(name + " disposed");
            }
            // Removes this instance from the registry so TryGet no longer returns a destroyed NPC.
            m_npc_list.Remove(this);
        }
    }
}
