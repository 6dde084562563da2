/*
 * Keeps child mediators in a navigation stack: showing a child pushes it and pauses the one below,
 * and hiding the top child pops it and resumes the next. The stack follows the children's own show
 * and hide events, which this control listens to only between its own show and hide phases. An
 * optional clickable back control hides the top child. Unless the control closes when empty, that
 * back control is active only while more than one child is stacked. With closeAsStackEmpty set,
 * popping the last child hides the host mediator.
 */
using System.Collections.Generic;
using game.mediator.comp;
using game.mediator.enums;
using game.mediator.setting;
using pure.ui;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.mediator.child
{
    public class ChildStack : ChildControl
    {
        private IUIClickable _backer;
        public override string name { get; }
        /// <summary>
        /// The top entry is the child in front; the entries below it have been paused.
        /// </summary>
        private Stack<MediatorCore> _stack = new Stack<MediatorCore>();
        private readonly bool _closeAsStackEmpty;
        private readonly bool _autoOpenFirstChild;

        public ChildStack(MediatorCore h, PanelSetting_ChildStack s) : base(h, s)
        {
            _closeAsStackEmpty = s.closeAsStackEmpty;
            _autoOpenFirstChild = s.autoOpenFirstChild;

            if (!string.IsNullOrEmpty(s.control))
            {
                _backer = h.GetUI<IUIClickable>(s.control);

                if (_backer == null)
                {
                    GlobalLogger.Error($"IUIClickable {s.control} not found in {h}");
                    // Returning here leaves name unset, since it is assigned after this block.
                    return;
                }

                _backer.AddListener(on_click);
            }

            name = s.control;
        }

        private void on_click(string m)
        {
            // Back is allowed with two or more children, or with at least one when closing on
            // empty is enabled, because then hiding the last child also hides the host. Only Hide
            // is called here; this method does not pop the stack itself.
            if ((_closeAsStackEmpty && _stack.Count > 0) || _stack.Count > 1)
            {
                _stack.Peek().Hide(null);
                update_backbutton();
            }
        }

        private void on_child_show_hide(int t, MediatorCore child)
        {
            switch ((MediatorEventType)t)
            {
                case MediatorEventType.OnShow:
                    show_child(child);
                    break;
                case MediatorEventType.OnHide:
                    hide_child(child);
                    break;
            }
        }

        /// <summary>
        /// Showing a child that is already in the stack pops and hides every child above it, then
        /// resumes it; for example, with A, B, C stacked, showing A hides C and then B. A new child
        /// pauses the current top and is pushed.
        /// </summary>
        private void show_child(MediatorCore child)
        {
            if (_stack.Contains(child))
            {
                while (_stack.Count > 0)
                {
                    if (_stack.Peek() != child)
                    {
                        _stack.Pop().Hide(null);
                    }
                    else
                    {
                        break;
                    }
                }

                child.Resume();
            }
            else
            {
                if (_stack.Count > 0)
                {
                    _stack.Peek().Pause();
                }

                _stack.Push(child);
            }

            update_backbutton();
        }

        private void hide_child(MediatorCore child)
        {
            // Only the top child may be popped. Any other child that hides is logged as an error
            // and the stack stays unchanged.
            if (_stack.Peek() == child)
            {
                _stack.Pop();

                if (_stack.Count > 0)
                {
                    _stack.Peek().Resume();
                }
                else if (_closeAsStackEmpty)
                {
                    mediator.Hide(null);
                }
            }
            else
            {
                GlobalLogger.Error($"Mediator Stack: {child} is not a top one ");
            }
        }

        private void update_backbutton()
        {
            if (!_closeAsStackEmpty)
            {
                // The back control is active only with two or more entries, because the last child
                // cannot be backed out of. The mb != null test uses Unity's null check to skip a
                // destroyed component.
                if (_backer is MonoBehaviour mb && mb != null)
                {
                    GameObjectUtils.SetActive(mb.gameObject, _stack.Count > 1);
                }
            }
        }

        public override void OnShow(object obj, object position, ShowHidePhase phase)
        {
            if (showPhase == phase)
            {
                // The first child is pushed directly, before the listeners are attached, so its
                // own show event is not handled and it is not pushed twice.
                if (_autoOpenFirstChild && children.Length > 0)
                {
                    children[0].Show(obj, null);
                    _stack.Push(children[0]);
                }

                for (int i = 0; i < children.Length; i++)
                {
                    children[i].AddListener(on_child_show_hide);
                }
            }
        }

        public override void OnHide(object obj, ShowHidePhase phase)
        {
            if (phase == hidePhase)
            {
                // Listeners are removed before the stack is emptied, so hiding each popped child
                // does not come back into hide_child.
                for (int i = 0; i < children.Length; i++)
                {
                    children[i].RemoveListener(on_child_show_hide);
                }

                while (_stack.Count > 0)
                {
                    _stack.Pop().Hide(null);
                }
            }
        }

        public override void OnPause()
        {
            if (_stack.Count > 0)
            {
                _stack.Peek().Pause();
            }
        }

        public override void OnResume()
        {
            if (_stack.Count > 0)
            {
                _stack.Peek().Resume();
            }
        }

        public override void OnInit()
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (_backer != null)
            {
                _backer.RemoveAllListeners();
            }

            _backer = null;
        }

        /// <summary>
        /// Shows every child whose name matches, not only the first.
        /// </summary>
        public override void OpenChild(string n, object arg = null)
        {
            for (int i = 0; i < children.Length; i++)
            {
                if (children[i].name == n)
                {
                    children[i].Show(arg, null);
                }
            }
        }

        public override void OpenChild(int index, object arg = null)
        {
            if (index >= 0 && index < children.Length)
            {
                children[index].Show(arg, null);
            }
        }

        /// <summary>
        /// Returns false when nothing can be backed out of: one or no entries left, in either mode.
        /// Otherwise it hides the top child and returns true.
        /// </summary>
        public override bool TryReturn()
        {
            if (_closeAsStackEmpty && _stack.Count <= 1)
            {
                return false;
            }
            else
            {
                var can = _stack.Count > 1;

                if (can)
                {
                    _stack.Peek().Hide(null);
                }

                return can;
            }
        }
    }
}
