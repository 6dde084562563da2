using game.ai.entity;
using game.physic;
using game.ui;
using UnityEngine;

namespace game.cam
{
    /// <summary>
    /// 摄像机控制接口
    /// </summary>
    public interface ICameraControl
    {
        /// <summary>
        /// Shakes are applied on top of the follow position.
        /// </summary>
        CameraShaker        shaker          { get; }
        IMovable            currentTarget   { get; }                          // 当前追逐目标
        Vector3             position        { get; }                          // 摄像机朝向两级分化问题
        Quaternion          rotation        { get; }                          // 朝向 
        Transform           transform       { get; }                          // 摄像机transform 
        Vector3             focusPosition   { get; }                          // 追逐目标位置 
        CameraViewMode      viewMode        { get; set; }                     // 视角模式        
        /// <summary>
        /// While locked, the camera stays on its lock target instead of following normally.
        /// </summary>
        bool                isLocked        { get; }                          // 是否处于锁定状态

        /// <summary>
        /// αlpha测试时动态调整屏幕速度
        /// </summary>
        Vector3 surface { get; }

        /// <summary>
        /// Follow elasticity, set by the ACT_CAM_ELATICITY scene node.
        /// </summary>
        float elaticity { get; set; }

        /// <summary>
        /// 原始摄像机半域宽度(只有直接调用才有效)
        /// </summary>
        float rawOrthsize { get; set; }

        /// <summary>
        /// 添加跟随目标
        /// </summary>
        void AssignFollower(IMovable locker);
        /// <summary>
        /// 移除指定跟随目标 
        /// </summary>
        /// <param name="locker"></param>
        void RemoveFollower(IMovable locker);
        /// <summary>
        /// 添加视口修正器
        /// </summary>
        void Add(ICameraViewportModifier m);
        /// <summary>
        /// 移除修正
        /// </summary>
        void Remove(ICameraViewportModifier m);
        /// <summary>
        /// 相机瞬时移动到目标
        /// </summary>
        void MoveTo(IMovable tgt);
        /// <summary>
        /// 相机瞬时移动到某个位置 
        /// </summary>
        void MoveTo(Vector3 pos);
        /// <summary>
        /// 更新处理
        /// </summary>
        void UpdateFollow();
        /// <summary>
        /// 地图UV坐标换算 
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        Vector2 World2Map(Vector3 position);
        /// <summary>
        /// 地图 uv 转换换到世界坐标
        /// </summary>
        Vector3 Map2World(Vector2 position);
        /// <summary>
        /// 获取地图sprite
        /// </summary>
        /// <returns></returns>
        Sprite GetMap();
        /// <summary>
        /// 比例转换 
        /// </summary>
        float GetCoordiatorScale(MapSize type);
        /// <summary>
        /// 图片比例 
        /// </summary>
        float GetImageScale(MapSize type);
        /// <summary>
        /// 相机自由旋转, 在此转角下方可锁定操作  
        /// </summary>
        void Rotate(CameraOrbit rot);
        /// <summary>
        /// 重置自由转角
        /// </summary>
        void ResetRotate();
    }

    
    /// <summary>
    /// 操控摄像机的位置与方向 
    /// </summary>
    public interface ICameraOperator
    {
        /// <summary>
        /// Computes the camera position and yaw for an entity.
        /// </summary>
        Vector3    CalcPosition(IModelEntity entity, CameraCalcArgs arg);
        float      CalcOrientation(IModelEntity entity, CameraCalcArgs arg); 
    }
}
