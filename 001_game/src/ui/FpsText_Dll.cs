/*
 * Shows the ticker's average frame rate against the target frame rate every frame; when a
 * clickable is wired, it holds a BreakStep lock while enabled and each click sets
 * BreakStep.nextStep.
 */
using pure.assetdb;
using pure.ticker;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class FpsText_Dll : UIBehaviour
    {
        public TextBase text;

        public PClickable_Dll click;

        protected override void OnEnable()
        {
            if (click)
            {
                click.AddListener(on_click);
                BreakStep.Lock(this);
            }
        }

        protected override void OnDisable()
        {
            if (click)
            {
                click.RemoveListener(on_click);
                BreakStep.Unlock(this);
            }
        }

        /// <summary>
        /// The click's string argument is ignored.
        /// </summary>
        private static void on_click(string n)
        {
            BreakStep.nextStep = true;
        }

        protected void Update()
        {
            if (text)
            {
                text.text = $"Fps:{GameTicker.averageFps:##.0}/{Application.targetFrameRate:##.0}";
            }
        }
    }
}
