/*
 * Abstract component holding sensing settings (range, angle, a closer inner circle) and a list of
 * actions, which GetAux copies into a new Aux_Sense that keeps a reference back to this component.
 */
using UnityEngine;
using game.ai.auxliliary;

namespace game.mono.data
{
    public abstract class HostSenseData_Dll : MonoBehaviour
    {
        public bool singleFocus; //拍桌遇到该data后停止遇见其他的对象
        public float range = 5.0f, angle = 45f;
        public float circle = 0.1f; //*为更近的距离0.1m
        public SourceScene[] actions = new SourceScene[0];

        public Aux_Sense GetAux()
        {
            var rst = new Aux_Sense()
            {
                range = this.range,
                circle = circle,
                angle = angle,
                source = this,
            };

            return rst;
        }
    }
}
