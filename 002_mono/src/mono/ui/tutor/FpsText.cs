/*
 * Throttles the label update to once every 0.25 s of unscaled time. The label is formatted from
 * GameTicker.averageFps and Application.targetFrameRate, and it is written only when it differs.
 * OnEnable zeroes the timer and refreshes at once.
 */
namespace mono.ui.tutor
{
    using game.ui;
    using pure.ticker;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 采集 显示 FPS
    /// </summary>
    public class FpsText : game.ui.FpsText_Dll
    {
        private const float RefreshInterval = 0.25f;

        private float nextRefreshAt;
        private string lastValue;

        protected override void OnEnable()
        {
            base.OnEnable();
            nextRefreshAt = 0f;
            RefreshText();
        }

        protected void Update()
        {
            if (Time.unscaledTime < nextRefreshAt)
            {
                return;
            }

            RefreshText();
        }

        private void RefreshText()
        {
            // The next time is set before the null check, so a missing text also waits a full
            // interval.
            nextRefreshAt = Time.unscaledTime + RefreshInterval;
            if (!text)
                return;
            // "##.0" keeps one decimal with no leading zero: 59.64 becomes "59.6", 60 becomes
            // "60.0" and 0.5 becomes ".5".
            var value = string.Format("Fps:{0:##.0}/{1:##.0}", GameTicker.averageFps, Application.targetFrameRate);
            // text.text is also compared, so a label changed elsewhere is overwritten even when
            // the value is the same.
            if (lastValue == value && text.text == value)
                return;

            lastValue = value;
            text.text = value;
        }
    }
}
