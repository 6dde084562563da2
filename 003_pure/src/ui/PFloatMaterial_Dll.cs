/*
 * Gives a MaskableGraphic on the same GameObject a moving-light look by building a material from
 * the UI/FloatLight shader and copying this component's fields into its properties. The material
 * is rebuilt on enable and whenever floatColor changes. Changes to the other public fields reach
 * the shader only at the next rebuild.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace pure.ui {
    [RequireComponent(typeof (MaskableGraphic))]
    public abstract class PFloatMaterial_Dll : UIBehaviour {
        [SerializeField]
        [Range(0f, 0.5f)]
        public float lenghtlitAndLar = 0.005f;

        public float speed = 5f;
        public float power = 1f;

        [Range(0f, 0.005f)]
        public float largeWidth = 0.0035f;

        [Range(0f, 0.001f)]
        public float littleWidth = 0.0002f;

        [SerializeField]
        private MaskableGraphic _image;

        [SerializeField]
        private Color _floatColor;


        public float widthRate;
        public float xOffset;
        public float heightRate;
        public float yOffset;
  

        protected override void OnEnable() {
            // The serialized reference is used when set; otherwise the required graphic is
            // fetched.
            if (_image == null) {
                _image = GetComponent<MaskableGraphic>();
            }

            SetShader();
        }

        public Color floatColor {
            get { return _floatColor; }
            set {
                if (_floatColor != value) {
                    _floatColor = value;
                    SetShader();
                }
            }
        }

        /// <summary>
        /// Each call makes a new Material and assigns it to the graphic. The graphic's current
        /// color is copied once into _Color, so later color changes are not seen until the next
        /// rebuild.
        /// </summary>
        private void SetShader() {
            if (_image == null) {
                return;
            }
            var material = new Material(Shader.Find("UI/FloatLight"));
            material.SetColor("_Color", _image.color);
            material.SetColor("_FlowlightColor", _floatColor);
            material.SetFloat("_Lengthlitandlar", lenghtlitAndLar);
            material.SetFloat("_MoveSpeed", speed);
            material.SetFloat("_Power", power);
            material.SetFloat("_LargeWidth", largeWidth);
            material.SetFloat("_LittleWidth", littleWidth);
            material.SetFloat("_WidthRate", widthRate);
            material.SetFloat("_XOffset", xOffset);
            material.SetFloat("_HeightRate", heightRate);
            material.SetFloat("_YOffset", yOffset);
            _image.material = material;
        }
    }
}
