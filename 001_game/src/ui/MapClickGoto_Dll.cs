/*
 * Sends the host character to the world position of a map click. While enabled it listens to the
 * assigned clicker, and each click clears the host's current tasks before issuing a goto. Its
 * IMapControl and ITicker members do nothing.
 */
using game.ai.machine;
using pure.ticker;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class MapClickGoto_Dll : UIBehaviour,IMapControl,ITicker
    {
        public MapClicker_Dll clicker;
        Vector2 IMapControl.offset { set { } }

        float IMapControl.cameraRotate { set { } }

        void ITicker.Tick(double now)
        {
           
        }

        void IMapControl.OnSceneChange()
        {
           
        }

        protected override void OnEnable()
        {
            if (clicker)
            {
                clicker.AddListener(on_click);
            }
        }

        protected override void OnDisable()
        {
            if (clicker)
            {
                clicker.RemoveListener(on_click);
            }
        }

        private static void on_click(string n , Vector3 v)
        {
            HostTaskManager.ClearTask();
            HostTaskManager.GotoPosition(v);
        }
    }
}
