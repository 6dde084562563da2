/*
 * Holds scene-wide references that other systems read and assign, such as the main camera, camera
 * control, follow target and scene root. It also answers ClientMust for the followed entity, based
 * on host tasks, the scene's special mode and the entity's current target.
 */
using System.Collections.Generic;
using game.ai;
using game.ai.entity;
using game.ai.machine;
using game.ai.runner;
using game.cam;
using game.mono;
using game.mono.data;
using game.mono.mono;
using game.mono.screen;
using game.mono.shadow;
using game.physic;
using game.scene;
using game.ui;
using pure;
using pure.ui;
using pure.assetdb;
using pure.lua;
using pure.utils;
using pure.utils.events;
using pure.utils.input;
using pure.utils.task;
using UnityEngine;
using Object = UnityEngine.Object;




namespace game.manager
{
public static class SceneCenter
{
    public static ShadowProjector_Dll shadowProjector;
    public static Camera mainCamera;
    public static ICameraControl camCtrl;
    public static IAoi aoi;
    public static IMovable followTarget;
    public static ISceneRelationModifier relationModifier;
    public static FakeShadowLight_Dll pshadow;
    public static PlaceAutoModeSetting_Dll autoSetting;
    public static PlaceRoot_Dll root;
    public static PostFx_DistortCollect_Dll distionGroup;
    public static Quaternion cameraRotate;
    public static float cameraDistanceRatio = 1;
    /// <summary>
    /// Null while root is unset or destroyed, using Unity's overloaded bool test.
    /// </summary>
    public static Transform rootTransform 
    {
        get
        {
            return !root ? null :root.transform;
        }
    }
    
    /// <summary>
    /// Does nothing while camCtrl is null.
    /// </summary>
    public static void Update()
    {
        camCtrl?.UpdateFollow();
    }
    
    /// <summary>
    /// True only when the current target exists and is active, is in ExecuteSelected or
    /// IdleSelected mode, has the Npc entity flag, and lacks the Npc bit in npcType.
    /// </summary>
    private static bool has_interactive_target(IModelEntity self) {
        var tgt = self.targets.Get(TargetType.Current);
        if(tgt == null || !tgt.active) {
            return false;
        }
        if(tgt.mode != ActionMode.ExecuteSelected && 
           tgt.mode != ActionMode.IdleSelected ) {
            return false;
        }
        if ((tgt.entityType & EntityType.Npc) == 0) {
            return false;
        }
        return (tgt.npcType & NpcType.Npc) == 0;
    }
    
    /// <summary>
    /// Only the follow target can return true, and any one of the three checks below is enough.
    /// </summary>
    public static bool ClientMust(IModelEntity entity)
    {
        if(entity!=followTarget)return false;
        //有任务不能攻击 有玩法不能攻击
        if(!HostTaskManager.IsEmpty() ) return true;
        //有特殊玩法不能攻击
        if (SceneManager.specialMode != SceneSpecialMode.None) return true;
        //类人，如果是NPC并且是有交互的，不能攻击任何类型实体
        if ( has_interactive_target(entity)) return true;
        return false;
    }

    public static readonly HashSet<ISceneDebugGUI> sceneDebugRenders = new ();
};

}
