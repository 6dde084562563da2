/*
 * On show, passes the position argument as the target of an IAutoPosition found among the mediator
 * transform's children, but only in the phase that matches showPhase.
 */
using UnityEngine;
using game.ui;
using game.mediator.enums;

namespace game.mediator.comp
{
    class MediatorComp_AutoPosition : MediatorCompCore
    {
        IAutoPosition _autoPosition;

        internal MediatorComp_AutoPosition(MediatorCore m, setting.PanelCompCore s)
            : base(m, s) { }

        /// <summary>
        /// Searches again on every call until a component is found; after that the cached reference
        /// is kept.
        /// </summary>
        void ensure_component()
        {
            if (_autoPosition == null)
            {
                _autoPosition = mediator.transform.GetComponentInChildren<IAutoPosition>();
            }
        }

        public override void OnShow(object obj, object position, ShowHidePhase phase)
        {
            if (phase == showPhase)
            {
                ensure_component();
                // If no child has an IAutoPosition, the position is ignored.
                if (_autoPosition != null)
                {
                    _autoPosition.target = position;
                }
            }
        }
    }
}
