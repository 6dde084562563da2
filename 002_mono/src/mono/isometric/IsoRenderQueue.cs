using System.Collections.Generic;
using game.mono.isometric;

namespace mono.isometric
{
    /// <summary>
    /// Lowers raw background and water graphic levels to Fastest when the runtime quality switches are
    /// off, and restores the authored levels when they are on.
    /// </summary>
    public sealed class IsoRenderQueue : IsoRenderQueue_Dll
    {
        /// <summary>
        /// Every enabled queue, so a quality change reaches all of them at once.
        /// </summary>
        private static readonly HashSet<IsoRenderQueue> RuntimeQueues = new HashSet<IsoRenderQueue>();
        private static bool runtimeRawBackgroundEnabled = true;
        private static bool runtimeWaterEnabled = true;
        private GraphicLevel _authoredRawLevel;
        private GraphicLevel _authoredWaterLevel;
        private bool _captured;

        /// <summary>
        /// Keeps the method when stripping, since it may only be called by name.
        /// </summary>
        [UnityEngine.Scripting.Preserve]
        public static void ApplyRuntimeQuality(bool rawBackgroundEnabled, bool waterEnabled)
        {
            runtimeRawBackgroundEnabled = rawBackgroundEnabled;
            runtimeWaterEnabled = waterEnabled;
            foreach (var queue in RuntimeQueues)
            {
                if (queue != null)
                    queue.ApplyRenderBudget();
            }
        }

        private void Awake()
        {
            // The authored levels must be captured before any budget is applied, or Fastest would be
            // saved as the authored level.
            CaptureAuthoredLevels();
            RuntimeQueues.Add(this);
            ApplyRenderBudget();
            // Base Awake runs after the budget so it sees the adjusted levels.
            base.Awake();
        }

        private void OnEnable()
        {
            CaptureAuthoredLevels();
            RuntimeQueues.Add(this);
            ApplyRenderBudget();
        }

        private void OnDisable()
        {
            RuntimeQueues.Remove(this);
        }

        private void OnDestroy()
        {
            RuntimeQueues.Remove(this);
            base.OnDestroy();
        }

        private void CaptureAuthoredLevels()
        {
            // Only the first capture counts; later levels may already be lowered by the budget.
            if (_captured)
                return;
            _authoredRawLevel = rawSetting.graphicLevel;
            _authoredWaterLevel = waterSetting.graphicLevel;
            _captured = true;
        }

        private void ApplyRenderBudget()
        {
            CaptureAuthoredLevels();
            rawSetting.graphicLevel = runtimeRawBackgroundEnabled ? _authoredRawLevel : GraphicLevel.Fastest;
            waterSetting.graphicLevel = runtimeWaterEnabled ? _authoredWaterLevel : GraphicLevel.Fastest;
        }
    }
}
