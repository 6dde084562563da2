/*
 * Base for components attached to a mediator. It stores the host and the show and hide phases from
 * the component's setting, and supplies no-op lifecycle hooks for subclasses to override.
 * Subclasses compare the phase argument with these stored phases so each show or hide hook acts in
 * one phase only.
 */
using System.Collections;
using game.mediator.enums;
using game.mediator.interfaces;
using game.mediator.setting;
using XLua;

namespace game.mediator.comp
{
    public abstract class MediatorCompCore : IMediatorComponent
    {
        public MediatorCore mediator { get; }
        protected readonly ShowHidePhase showPhase, hidePhase;

        public virtual IEnumerator Call(LuaTable data)
        {
            yield break;
        }

        protected MediatorCompCore(MediatorCore m, PanelCompCore p)
        {
            mediator = m;
            showPhase = p.showPhase;
            hidePhase = p.hidePhase;
        }

        public virtual void OnShow(object obj, object position, ShowHidePhase phase)
        {
        }

        public virtual void OnHide(object obj, ShowHidePhase phase)
        {
        }

        public virtual void OnInit()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnVisibleChange(bool val)
        {
        }

        /// <summary>
        /// By default this component handles no return request and reports false.
        /// </summary>
        public virtual bool TryReturn()
        {
            return false;
        }
    }
}
