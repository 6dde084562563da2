using game.manager;
using game.mono.data;
using game.mono.range;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// A place's settings for the player's automatic mode; while enabled it is the scene's
    /// (SceneCenter.autoSetting). Times are in seconds, ranges in world units.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class PlaceAutoModeSetting_Dll : MonoBehaviour
    {
        /// <summary>
        /// The mode entered once the warm-up is over.
        /// </summary>
        public PlayerAutoMode enterMode = PlayerAutoMode.Automatic;

        public float warmUp = 3;

        /// <summary>
        /// How long the player must leave the controls alone before auto mode comes back.
        /// </summary>
        public float timeBackAuto = 10;

        public SightData sight = new SightData(SightShape.Round, 8, 60, 1, default);

        public float maxFocusRange = 8;

        public float switchFocusRange = 8;

        public int playerPathFindLoopAdd;

        public AssistData followData = new AssistData();

        protected virtual void OnEnable()
        {
            SceneCenter.autoSetting = this;
        }

        protected virtual void OnDisable()
        {
            if (SceneCenter.autoSetting == this)
                SceneCenter.autoSetting = null;
        }
    }
}
