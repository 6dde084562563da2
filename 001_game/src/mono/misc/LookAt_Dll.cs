/*
 * Turns the object toward the scene camera on every tick while it is enabled. It joins the
 * main-thread scene ticker in OnEnable and leaves it in OnDisable.
 */
using pure.ticker;
using UnityEngine;

namespace game.mono.misc
{
    public abstract class LookAt_Dll : MonoBehaviour,ITicker
    {
        protected void OnEnable()
        {
            GameTicker.mainThreadSceneLife.Add(this);
        }

        public void Tick(double now)
        {
            // Uses SceneCenter.mainCamera and falls back to Camera.main when that is null.
            var mainCamera = game.manager.SceneCenter.mainCamera ?? Camera.main;
             // 让物体朝向相机
            transform.LookAt(mainCamera.transform);
        }

        protected void OnDisable()
        {
            GameTicker.mainThreadSceneLife.Remove(this);
        }
    }

}
