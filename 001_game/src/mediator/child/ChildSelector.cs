/*
 * Shows one child mediator at a time, chosen by the selected index of a selectable container UI
 * element named in the setting. Every selection change, from the container's listener or from
 * OpenChild, goes through index_view, which hides the previous child and shows the new one. Pause,
 * resume and visibility are forwarded only to the current child. When nothing is selected, the
 * setting's start index is used instead.
 */
using game.mediator.comp;
using game.mediator.enums;
using game.mediator.setting;
using pure.ui;
using pure.utils.debug;

namespace game.mediator.child
{
    public class ChildSelector : ChildControl
    {
        private ISelectableContainer _tab;
        private MediatorCore _current;
        private readonly int _start;

        public int selectedIndex
        {
            get => _tab.selectedIndex;
            set => set_index(value);
        }

        public override string name { get; }


        public ChildSelector(MediatorCore h, PanelSetting_ChildSelect s) : base(h, s)
        {
            _tab = h.GetUI<ISelectableContainer>(s.control);
            _start = s.start;

            // When the container is missing, the constructor logs and returns before name is set
            // and before subscribing, so name stays null.
            if (_tab == null)
            {
                GlobalLogger.Error($"SelectableContainer {s.control} not found in {h}");
                return;
            }

            name = s.control;
            _tab.AddListener(on_select_change);
        }

        /// <summary>
        /// The container reports a selection change here; the view is rebuilt with no argument.
        /// </summary>
        private void on_select_change(string n)
        {
            index_view(null);
        }

        public override void OnShow(object obj, object position, ShowHidePhase phase)
        {
            if (showPhase == phase)
            {
                index_view(obj);
            }
        }

        public override void OnHide(object obj, ShowHidePhase phase)
        {
            // Only the configured hide phase acts. _current is cleared so the next index_view does
            // not hide this child a second time.
            if (phase == hidePhase)
            {
                if (_current != null)
                {
                    _current.Hide(obj);
                }

                _current = null;
            }
        }

        public override void OnInit()
        {
        }

        public override void OnPause()
        {
            if (_current != null)
            {
                _current.Pause();
            }
        }

        public override void OnResume()
        {
            if (_current != null)
            {
                _current.Resume();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (_tab != null)
            {
                _tab.RemoveListener(on_select_change);
            }
        }

        public override void OpenChild(string n, object arg = null)
        {
            for (var i = 0; i < children.Length; i++)
            {
                if (children[i].name == n)
                {
                    set_index(i, arg);
                    return;
                }
            }
        }

        public override void OnVisibleChange(bool val)
        {
            _current?.InvokeVisibleChange(val);
        }

        public override void OpenChild(int index, object arg = null)
        {
            set_index(index, arg);
        }

        /// <summary>
        /// Does nothing when the index is already selected, so reopening the current child neither
        /// shows it again nor passes the new arg.
        /// </summary>
        private void set_index(int index, object arg = null)
        {
            if (_tab.selectedIndex != index)
            {
                _tab.selectedIndex = index;

                index_view(arg);
            }
        }

        /// <summary>
        /// A negative index means no selection, so _start is used; for example, selectedIndex -1
        /// with start 0 shows child 0. An out-of-range index gives a null child, which hides the
        /// current one and shows nothing. If the child is unchanged, it is only shown again with
        /// obj.
        /// </summary>
        private void index_view(object obj)
        {
            var index = _tab.selectedIndex;

            if (index < 0)
            {
                index = _start;
            }

            var child = GetChildAt(index);

            if (_current == child)
            {
                _current?.Show(obj, null);
                return;
            }

            _current?.Hide(null);
            _current = child;
            _current?.Show(obj, null);
        }

        public MediatorCore GetCurrent()
        {
            return _current;
        }
    }
}
