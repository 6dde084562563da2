/*
 * Pulses the alpha of the Graphic on this object between two fractions of its cached original
 * alpha. It uses unscaled time, so the pulse keeps going when the time scale is zero. On enable it
 * caches the color and shows the maximum alpha. Each Update then advances a cosine wave and scales
 * the original alpha by it. On disable the cached color is written back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Graphic))]
    public sealed class HudIconPulseEffect : UIBehaviour
    {
        /// <summary>
        /// Multiplier on the original alpha at the low point of the pulse; the property setter
        /// clamps it to 0..1.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float _minimumAlpha = 0.82f;

        [SerializeField]
        [Range(0f, 1f)]
        private float _maximumAlpha = 1f;

        /// <summary>
        /// Seconds per full cycle; the setter and Update both floor it at 0.1, so the wave never
        /// divides by zero.
        /// </summary>
        [SerializeField]
        private float _period = 1.4f;

        private Graphic _graphic;
        private Color _originalColor;
        /// <summary>
        /// Unscaled seconds since the last enable; OnEnable resets it, so each enable starts at the
        /// peak.
        /// </summary>
        private float _elapsed;

        public float minimumAlpha
        {
            get { return _minimumAlpha; }
            set { _minimumAlpha = Mathf.Clamp01(value); }
        }

        public float maximumAlpha
        {
            get { return _maximumAlpha; }
            set { _maximumAlpha = Mathf.Clamp01(value); }
        }

        public float period
        {
            get { return _period; }
            set { _period = Mathf.Max(0.1f, value); }
        }

        protected override void Awake()
        {
            base.Awake();
            CacheGraphic();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            CacheGraphic();
            _elapsed = 0f;
            ApplyAlpha(_maximumAlpha);
        }

        protected override void OnDisable()
        {
            // Writes back the cached color, so the graphic is left as it was before pulsing.
            RestoreOriginalAlpha();
            base.OnDisable();
        }

        private void Update()
        {
            if (_graphic == null)
            {
                CacheGraphic();
            }

            if (_graphic == null)
            {
                return;
            }

            _elapsed += Time.unscaledDeltaTime;
            // With period 1.4, blend is 1 at 0 s and 0 at 0.7 s, where alpha is 0.82 times the
            // original.
            var blend = 0.5f + (0.5f * Mathf.Cos((_elapsed * Mathf.PI * 2f) / Mathf.Max(0.1f, _period)));
            ApplyAlpha(Mathf.Lerp(_minimumAlpha, _maximumAlpha, blend));
        }

        private void CacheGraphic()
        {
            _graphic = GetComponent<Graphic>();

            if (_graphic != null)
            {
                _originalColor = _graphic.color;
            }
        }

        private void ApplyAlpha(float multiplier)
        {
            if (_graphic == null)
            {
                return;
            }

            var color = _originalColor;
            // Always starts from _originalColor, so multipliers never compound across frames.
            color.a *= Mathf.Clamp01(multiplier);
            _graphic.color = color;
        }

        private void RestoreOriginalAlpha()
        {
            if (_graphic != null)
            {
                _graphic.color = _originalColor;
            }
        }
    }
}
