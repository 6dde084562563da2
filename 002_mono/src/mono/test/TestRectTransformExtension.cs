/*
 * UIBehaviour exposing two RectTransform edge fields, defaulting to Top and Bottom, with no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace mono.test {
    public class TestRectTransformExtension : UIBehaviour {

        public RectTransform.Edge edgeX = RectTransform.Edge.Top;

        public RectTransform.Edge edgeY = RectTransform.Edge.Bottom;
    }
}
