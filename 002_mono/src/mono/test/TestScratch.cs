/*
 * Every frame, including in the editor, feeds the current time, position and yaw to the assigned
 * Scratch_Dll. It then ticks it with that same time value.
 */
using game.mono.fx;
using pure;
using pure.ticker;
using UnityEngine;

namespace mono.test {

    [ExecuteInEditMode]
    public class TestScratch : MonoBehaviour {
        public Scratch_Dll scratch;

        protected void Update() {
            if ( scratch ) {
                // One timestamp is used for both calls, so the added point and the tick agree.
                var time = SystemTime.GetTime();
                scratch.AddPoint( time, transform.position,
                    transform.eulerAngles.y );
                scratch.Tick( time );
            }
        }
    }
}
