/*
 * Keeps a UI element's scale at the inverse of SceneCenter.cameraDistanceRatio; for example, a
 * ratio of 2 gives a scale of 0.5.
 */
using game.manager;
using UnityEngine;

namespace dorlabex.UI
{
    public class TextScaleByCam : MonoBehaviour, pure.ui.IUIElement
    {
        float _camRate = 1;
        private Vector3 _scale;

        RectTransform _rect;

        void Update()
        {
            // Recomputes only when the ratio changes. Because _camRate starts at 1, a ratio of 1
            // leaves the scale untouched.
            if (SceneCenter.cameraDistanceRatio != _camRate)
            {
                _camRate = SceneCenter.cameraDistanceRatio;

                _scale = Vector3.one * (1/_camRate);

                if (!_rect)
                {
                    _rect = GetComponent<RectTransform>();
                }

                _rect.localScale = _scale;
            }
        }

        string pure.ui.IUIElement.name => base.name;

        Transform pure.ui.IUIElement.transform => base.transform;
    }
}
