/*
 * Registers its panel with MediatorGroup on show and removes it on hide, exposing depth and the
 * culling flags of its mode for the group's pass. Every flag is false unless the mediator exists,
 * its layer is enabled, and it is active and visible.
 */
using game.mediator.enums;
using game.mediator.setting;
using game.ui;

namespace game.mediator.comp
{
    public class MediatorComp_Culling : MediatorCompCore
    {
        private readonly PanelCulling _mode;

        /// <summary>
        /// Gives -1 when there is no mediator.
        /// </summary>
        public int depth
        {
            get
            {
                if(mediator == null)
                {
                    return -1;
                }

                return mediator.depth;
            }
        }

        public bool hideBelow
        {
            get { return active && ((_mode & PanelCulling.HideViewBelow) != 0); }
        }

        public bool hideScene
        {
            get { return active && ((_mode & PanelCulling.HideScene) != 0); }
        }

        public bool isSingletone
        {
            get { return active && ((_mode & PanelCulling.Singleton) != 0); }
        }

        public Layer layer
        {
            get { return mediator?.layer; }
        }

        private bool active
        {
            get { return mediator != null && mediator.layer.enabled && mediator.active && mediator.visible; }
        }

        internal MediatorComp_Culling(MediatorCore mediator, PanelSetting_Cull setting) : base(mediator, setting)
        {
            _mode = setting.mode;
        }

        public override void OnShow(object obj, object position, ShowHidePhase phase)
        {
            if(phase == showPhase)
            {
                MediatorGroup.Add(this);

                // Checked after Add, so a singleton whose layer or visibility is off at that
                // moment does not call CloseAll.
                if(isSingletone)
                {
                    layer.CloseAll(mediator);
                }
            }
        }

        public override void OnHide(object obj, ShowHidePhase phase)
        {
            if(phase == hidePhase)
            {
                MediatorGroup.Remove(this);
            }
        }
    }
}
