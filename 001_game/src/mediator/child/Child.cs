/*
 * Two container controls drive a panel's child mediators in different ways. ChildGroup forwards
 * every lifecycle event to all of its children, so they show, hide, pause and resume together.
 * ChildManual shows nothing when it is shown itself; it reveals one child only through OpenChild,
 * which hides every other child. Both containers forward hide only during their own hidePhase and
 * ignore hide calls in other phases.
 */
using game.mediator.enums;
using game.mediator.setting;
using static game.mediator.enums.ShowHidePhase;
namespace game.mediator.child {
    public class ChildGroup : ChildControl {
        const string NAME = "child_group";
        public override string name => NAME;
        public ChildGroup (MediatorCore h, PanelSetting_Container s) : base (h, s) { }
        public override void OnShow (object obj, object position, ShowHidePhase phase) {
            // Only the phase equal to showPhase reaches the children; show calls in other phases
            // do nothing here.
            if (phase == showPhase) {
                for (var a = 0; a < children.Length; a++) {
                    children[a].Show (obj, position);
                }
            }
        }
        public override void OnHide (object obj, ShowHidePhase phase) {
            if (phase == hidePhase) {
                for (var a = 0; a < children.Length; a++) {
                    children[a].Hide (obj);
                }
            }
        }
        public override void OnPause () {
            for (var a = 0; a < children.Length; a++) {
                children[a].Pause ();
            }
        }
        public override void OnResume () {
            for (var a = 0; a < children.Length; a++) {
                children[a].Resume ();

            }
        }
        public override void OnVisibleChange (bool val) {
            for (var a = 0; a < children.Length; a++) {
                children[a].InvokeVisibleChange (val);
            }
        }
        public override void OnInit () { }
        /// <summary>
        /// Both OpenChild overloads do nothing here, because a group shows all of its children
        /// together.
        /// </summary>
        public override void OpenChild (string n, object arg = null) { }
        public override void OpenChild (int index, object arg = null) { }
    }

    public class ChildManual : ChildControl {
        internal const string NAME = "child_manual";
        public override string name => NAME;
        public ChildManual (MediatorCore h, PanelSetting_Container s) : base (h, s) { }
        /// <summary>
        /// Showing this container shows no child; a child becomes visible only through OpenChild.
        /// </summary>
        public override void OnShow (object obj, object position, ShowHidePhase phase) { }
        public override void OnHide (object obj, ShowHidePhase phase) {
            if (phase == hidePhase) {
                for (var a = 0; a < children.Length; a++) {
                    children[a].Hide (obj);
                }
            }
        }
        public override void OnInit () { }
        public override void OnPause () {
            for (var a = 0; a < children.Length; a++) {
                children[a].Pause ();
            }
        }
        public override void OnResume () {
            for (var a = 0; a < children.Length; a++) {
                children[a].Resume ();
            }
        }
        /// <summary>
        /// With three children and index 1, children 0 and 2 get Hide(null) and child 1 gets
        /// Show(obj, null). An index out of range hides every child and shows none.
        /// </summary>
        public override void OpenChild (int index, object obj = null) {
            MediatorCore node = null;
            for (var a = 0; a < children.Length; a++) {
                if (a != index) {
                    children[a].Hide (null);
                } else {
                    node = children[a];
                }
            }
            node?.Show (obj, null);
        }
        public override void OnVisibleChange (bool val) {
            for (int i = 0; i < children.Length; i++) {
                var node = children[i];
                // Inactive children are skipped, whereas ChildGroup notifies every child.
                if (node.active) {
                    node.InvokeVisibleChange (val);
                }
            }
        }
        public override void OpenChild (string index, object obj = null) {
            MediatorCore node = null;
            for (var a = 0; a < children.Length; a++) {
                // If several children share the name, every match avoids Hide, but only the last
                // match is shown.
                if (children[a].name != index) {
                    children[a].Hide (null);
                } else {
                    node = children[a];
                }
            }
            node?.Show (obj, null);
        }
    }
}
