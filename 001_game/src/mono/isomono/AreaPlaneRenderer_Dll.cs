/*
 * Draws a plane mesh with a per-object copy of a template material and shifts it along z to suit
 * the isometric camera angle. On enable it fills in missing component references from its own
 * GameObject, assigns the serialized mesh, builds the material copy and sets the position.
 * OnValidate repeats the material and position steps after inspector edits. BuildMesh has the
 * EventArea_Dll fill the mesh geometry, and BuildMaterial replaces the material copy with a fresh
 * one built from the current fields.
 */
using pure.refactor;
using UnityEngine;
using game.mono.area;

namespace game.mono.isomono
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    public abstract class AreaPlaneRenderer_Dll : MonoBehaviour
    {
        [SerializeField] private MeshFilter _filter;
        [SerializeField] private MeshRenderer _renderer;
        [SerializeField] private EventArea_Dll _eventArea;

        [SerializeField] private Material _material;

        #region transform uv

        [SerializeField] private bool _enableTransformUV;
        [SerializeField] private Vector2 _offset = Vector2.zero, _scale = Vector2.one;
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private Vector2 _pivot = Vector2.one * 0.5f, _speed = Vector2.zero;
        [SerializeField, Range(0, 360)] private float _rotate = 0f;

        #endregion

        [SerializeField] private Mesh _mesh;
        private Material _runtimeMaterial;

        #region noise distort

        [SerializeField] private bool _distort;
        [SerializeField] private float _noiseTime = 4;
        [SerializeField, Range(0, 1)] private float _noiseStrength = 1;
        [SerializeField] private Texture2D _noiseTex;

        #endregion

        protected void OnEnable()
        {
            if (!_filter)
            {
                _filter = GetComponent<MeshFilter>();
            }

            if (!_renderer)
            {
                _renderer = GetComponent<MeshRenderer>();
            }

            if (!_eventArea)
            {
                _eventArea = GetComponent<EventArea_Dll>();
            }

            // The serialized mesh is assigned as it is and only changes when BuildMesh runs.
            _filter.sharedMesh = _mesh;
            update_material();
            update_position();
        }

        private void update_material()
        {
            // A copy that already exists is kept. To apply new values, _runtimeMaterial must be
            // cleared first, as BuildMaterial and OnValidate do.
            if (!_material || _runtimeMaterial)
                return;

            _runtimeMaterial = new Material(_material) { name = this.name + "__RUNTIME_PLANE__" };
            _runtimeMaterial.SetColor(@"_TintColor", _color);
            if (_enableTransformUV)
            {
                _runtimeMaterial.SetFloat(@"_Rotate", _rotate);
                // Pairs are packed into vectors: _Offset holds the offset in xy and the scale in
                // zw, and _Pivot holds the pivot in xy and the scroll speed in zw.
                _runtimeMaterial.SetVector(@"_Offset", new Vector4(_offset.x, _offset.y, _scale.x, _scale.y));
                _runtimeMaterial.SetVector(@"_Pivot", new Vector4(_pivot.x, _pivot.y, _speed.x, _speed.y));
                _runtimeMaterial.EnableKeyword(@"TRANSFER_UV");
            }
            else
            {
                _runtimeMaterial.DisableKeyword(@"TRANSFER_UV");
            }

            if (_distort)
            {
                _runtimeMaterial.EnableKeyword("PLANE_DISTORT");
                // x carries the noise time and y carries the strength. z and w are zero.
                _runtimeMaterial.SetVector("_DistortStrength", new Vector4(_noiseTime, _noiseStrength));
                _runtimeMaterial.SetTexture("_NoiseTex", _noiseTex);
            }
            else
            {
                _runtimeMaterial.DisableKeyword(@"PLANE_DISTORT");
            }

            // The copy is kept out of saved scenes and builds.
            _runtimeMaterial.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
            // Without a renderer the copy is still built but is never shown.
            if (_renderer)
            {
                _renderer.material = _runtimeMaterial;
            }
        }

        private void update_position()
        {
            // GetComponentInParent also checks this object, so a group on the same GameObject
            // counts.
            var group = GetComponentInParent<AreaRendererGroup_Dll>();
            if (group)
            {
                var source = new Vector3(0f, group.data.height, group.data.distance);
                var n = source.normalized;
                var t = transform.position;
                // This sets z = -y × distance / height. With height 3, distance 4 and y 1.5, z
                // becomes -2. Nothing moves when no group is found.
                t.z = -t.y / (n.y / n.z);
                transform.position = t;
            }
        }

        private void rebuild()
        {
            if (_eventArea)
            {
                // A mesh whose name does not start with this object's name is left untouched and a
                // new one is created, so only a mesh made for this object is refilled.
                if (!_mesh || !_mesh.name.StartsWith(name))
                {
                    _mesh = new Mesh() { name = this.name + @"__AREA_PLANE_RUNTIME_MESH__" };
                }

                // The returned mesh replaces the field, in case CreateMesh hands back a different
                // instance.
                _mesh = _eventArea.CreateMesh(_mesh);
                if (_filter)
                {
                    _filter.sharedMesh = _mesh;
                }
            }
        }

        private void destory_material()
        {
            if (_runtimeMaterial)
            {
                // The object is destroyed only in play mode. The reference is cleared in both
                // cases, so update_material will build a new copy.
                if (Application.isPlaying)
                {
                    DestroyImmediate(_runtimeMaterial);
                }

                _runtimeMaterial = null;
            }
        }

        protected void OnDestroy()
        {
            destory_material();
        }

        public void BuildMesh()
        {
            rebuild();
        }

        public void BuildMaterial()
        {
            destory_material();
            update_material();
        }

        protected void OnValidate()
        {
            // Dropping the reference lets update_material rebuild the copy from the edited fields.
            _runtimeMaterial = null;
            update_material();
            update_position();
        }
    }
}
