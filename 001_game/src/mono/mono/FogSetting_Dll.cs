using pure.scene.enumerators;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// A fog a camera renders with: EnableSetting puts it into the render settings, DisableSetting
    /// puts back what was there. Of several on one object, the last active one is used. Linear fog
    /// thickens with distance from fogMin to fogMax; YAxis fog with depth below the fog centre.
    /// </summary>
    public abstract class FogSetting_Dll : MonoBehaviour
    {
        public enum Method
        {
            Linear,
            YAxis,
        }

        public Method method = Method.Linear;
        public Color fogColor = Color.gray;
        public float fogMin = 10;
        public float fogMax = 50;
        public bool activate = true;

        private bool _saved;
        private bool _fog;
        private FogMode _mode;
        private Color _color;
        private float _start;
        private float _end;

        public void EnableSetting()
        {
            if (!_saved)
            {
                _saved = true;
                _fog = RenderSettings.fog;
                _mode = RenderSettings.fogMode;
                _color = RenderSettings.fogColor;
                _start = RenderSettings.fogStartDistance;
                _end = RenderSettings.fogEndDistance;
            }
            RenderSettings.fog = true;
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogStartDistance = fogMin;
            RenderSettings.fogEndDistance = fogMax;
            Shader.SetGlobalColor(ShaderKey.UnityFogColor, fogColor);
            Shader.SetGlobalFloat(ShaderKey.FOG_AXIS, method == Method.YAxis ? 1 : 0);
            Shader.SetGlobalFloat(ShaderKey.FogCenter, transform.position.y);
        }

        public void DisableSetting()
        {
            if (!_saved)
            {
                return;
            }
            _saved = false;
            RenderSettings.fog = _fog;
            RenderSettings.fogMode = _mode;
            RenderSettings.fogColor = _color;
            RenderSettings.fogStartDistance = _start;
            RenderSettings.fogEndDistance = _end;
            Shader.SetGlobalFloat(ShaderKey.FOG_AXIS, 0);
        }
    }
}
