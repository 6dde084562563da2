/*
 * Base for components that own a fixed set of child mediators built from a panel setting's child
 * list. The constructor creates one Child-type mediator per setting child and attaches it to the
 * host mediator and to this control. Subclasses decide which children are shown, and OnDestroy
 * disposes them all.
 */
using game.mediator.comp;
using game.mediator.enums;
using game.mediator.setting;

namespace game.mediator.child
{
    public abstract class ChildControl : MediatorCompCore
    {
        public abstract string name { get; }
        public abstract void OpenChild(string name, object arg = null);
        public abstract void OpenChild(int index, object arg = null);

        protected MediatorCore[] children { get; }


        protected ChildControl(MediatorCore h, PanelCompCore s) : base(h, s)
        {
            // The array length follows s.numChildren; with zero children, lookups return null and
            // GetTransformIndex returns 0.
            children = new MediatorCore[s.numChildren];

            for (var i = 0; i < s.numChildren; i++)
            {
                var m = MediatorFactory.CreateMediator(MediatorType.Child);
                // The child setting is cast with as, so a child that is not a PanelSetting_Panel
                // reaches SetParent as null.
                var p = s.GetChildAt(i) as PanelSetting_Panel;
                m.SetParent(p, h, this);
                children[i] = m;
            }
        }

        public override void OnDestroy()
        {
            if (children != null)
            {
                for (var i = 0; i < children.Length; i++)
                {
                    children[i].Dispose();
                }
            }
        }

        /// <summary>
        /// Linear search by name: with duplicate names the lowest index wins, and no match returns
        /// null.
        /// </summary>
        public MediatorCore GetChildByName(string n)
        {
            for (var i = 0; i < children.Length; i++)
            {
                if (children[i].name == n)
                {
                    return children[i];
                }
            }

            return null;
        }

        public MediatorCore GetChildAt(int idx)
        {
            if (idx < 0 || idx >= children.Length)
            {
                return null;
            }

            return children[idx];
        }

        /// <summary>
        /// Walks the children from last to first and returns the sibling index just after the first
        /// one found under the host transform; for example, the last child at sibling 4 gives 5. If
        /// none is found, it returns the child count.
        /// </summary>
        public int GetTransformIndex(string childName)
        {
            var tf = mediator.transform;

            for (var i = children.Length - 1; i >= 0; i--)
            {
                var sby = tf.Find(children[i].name);
                if (sby)
                {
                    return sby.GetSiblingIndex() + 1;
                }
            }

            return children.Length;
        }
    }
}
