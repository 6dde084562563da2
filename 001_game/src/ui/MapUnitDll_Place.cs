/*
 * Clickable map place that becomes visible once its scene has been entered and notifies its
 * listeners when pressed. On enable it shows currentAnchor only if the current scene's place id
 * equals sceneId. A left click or a submit calls Press, which fires the events only while the
 * component is active and interactive. All listeners are dropped on destroy.
 */
using game.scene;
using pure.database;
using pure.refactor;
using pure.utils.events;
using pure.utils.memory;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using System;

namespace game.ui
{
    public abstract class MapUnitDll_Place : MapUnitBase, IPointerClickHandler
    {
        private SimpleEvent<MapUnitDll_Place> _events = new SimpleEvent<MapUnitDll_Place>();

        [Excel("Place")]
        public int sceneId;

        public override bool isVisible => SceneManager.HasEnterScene(sceneId);

        public GameObject currentAnchor;
        public bool interactive = true;

        protected override void OnEnable()
        {
            base.OnEnable();
            var cur = SceneManager.current;
            // With no current scene, the anchor is hidden.
            var equal = cur != null && cur.placeId == sceneId;
            if (currentAnchor)
                GameObjectUtils.SetActive(currentAnchor, equal);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only the left button counts; any other click is ignored.
            if (IsActive()
                && eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }

        private void Press()
        {
            // Both entry points pass through this check, so a non-interactive place never notifies
            // its listeners.
            if (IsActive() && interactive)
            {
                _events.Invoke(this);
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && interactive)
            {
                Press();
            }
        }

        public void RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }

        public void AddListener(Action<MapUnitDll_Place> action)
        {
            _events.AddListener(action);
        }
        
        public void RemoveListener(Action<MapUnitDll_Place> action)
        {
            _events.RemoveListener(action);
        }

        protected override void OnDestroy()
        {
            // Listeners are cleared before base teardown, so no callbacks outlive the component.
            RemoveAllListeners();
            base.OnDestroy();
        }
    }
}
