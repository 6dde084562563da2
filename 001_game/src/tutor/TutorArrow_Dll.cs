using pure.utils.memory;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#if UNITY_EDITOR && !UNITY_FINAL
using UnityEditor;
#endif

namespace game.tutor
{
    public abstract class TutorArrow_Dll: UIBehaviour
    {
        [System.Serializable]
        public struct TriggerUnit
        {
            public TutorArrowShape shaper;
            public Graphic trigger;
        }

        public bool forcePause = false;
        public ui.TextBase text = null;
        public TriggerUnit[] shapes = new TriggerUnit[0];
        public Graphic trigger = null;

#if UNITY_EDITOR && !UNITY_FINAL
        private void _pure_call_on_editor_modified()
        {
            if (Selection.activeGameObject == gameObject)
            {
                TutorArrowIndexer.OnEditBegin();
            }
            else
            {
                if (shapes != null)
                {
                    for (int i = 0; i < shapes.Length; ++i)
                    {
                        var shape = shapes[i].shaper;
                        var prefab = shapes[i].trigger;
                        TutorArrowIndexer.Register(gameObject, shape, prefab);
                    }
                }

                if (trigger)
                {
                    TutorArrowIndexer.Register(gameObject, TutorArrowShape.Default, trigger);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (Selection.activeGameObject)
            {
                if (!Selection.activeGameObject.transform.IsChildOf(gameObject.transform)) _pure_call_on_editor_modified();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (Selection.activeGameObject)
            {
                if (!Selection.activeGameObject.transform.IsChildOf(gameObject.transform)) _pure_call_on_editor_modified();
            }
        }
#endif

        internal Graphic GetTrigger(TutorArrowShape t)
        {
            if (shapes != null)
            {
                foreach (var unit in shapes)
                {
                    if (unit.shaper == t && unit.trigger)
                    {
                        return unit.trigger;
                    }
                }
            }

            return trigger;
        }

        internal void HideIfNot(Graphic n)
        {
            foreach (var unit in shapes)
            {
                if (unit.trigger)
                {
                    GameObjectUtils.SetActive(unit.trigger.gameObject, unit.trigger == n);
                }
            }

            if (trigger)
            {
                GameObjectUtils.SetActive(trigger.gameObject, trigger == n);
            }
        }
    }
}
