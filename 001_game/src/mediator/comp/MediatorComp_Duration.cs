/*
 * Hides a panel once a fixed time has passed since it showed, using the scene-life ticker.
 */
using game.mediator.enums;
using game.mediator.setting;
using pure.ticker;

namespace game.mediator.comp
{
    internal class MediatorComp_Duration : MediatorCompCore, ITicker
    {
        private readonly float _duration;
        private          double _duetime;

        internal MediatorComp_Duration(MediatorCore m, PanelSetting_Duration s) : base(m, s)
        {
            _duration = s.duration;
        }

        public override void OnShow(object obj, object position, ShowHidePhase phase)
        {
            if(showPhase == phase)
            {
                // Due time is SystemTime.GetTime() plus the duration: showing at 100.0 with 3
                // hides on the first tick after 103.0, since the test is strictly greater.
                _duetime = SystemTime.GetTime() + _duration;
                ticker.Add(this);
            }
        }

        public void Tick(double now)
        {
            if(now > _duetime)
            {
                mediator.Hide();
            }
        }

        public override void OnHide(object obj, ShowHidePhase phase)
        {
            if(phase == hidePhase)
            {
                ticker.Remove(this);
            }
        }

        private static TickerHeap ticker
        {
            get { return GameTicker.mainThreadSceneLife; }
        }
    }
}
