/*
 * Drives a follow camera that looks down on the ground from data.height above and data.distance
 * behind its look point, keeping the visible ground inside the scene rectangle. UpdateFollow picks
 * the target, eases toward it, applies shake and passes the point to move_camera_to, which
 * trial-places the camera, measures its footprint in calculate_boundary, shifts the point back in
 * bounds and sets the final position. MoveTo places without easing. Followers from AssignFollower
 * override the scene's follow target, and World2Map and Map2World scale positions for the map
 * image.
 */
using game.ai.entity;
using game.manager;
using game.physic;
using game.ui;
using pure;
using pure.scene.enumerators;
using pure.utils.mathTools;
using System.Collections.Generic;
using UnityEngine;

namespace game.cam
{
    /// <summary>
    /// With data null, ensure_camera stops after reading the sizes and UpdateFollow returns at
    /// once.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public abstract class IsoCameraSetting_Dll : MonoBehaviour, ICameraControl
    {
        public CameraShaker shaker { get; } = new CameraShaker();
        public MapZoom[] zooms = new MapZoom[1];
        [Range(0, 1)] public float shadowIntensity = 0.5f;
        public DepthTextureMode depthMode = DepthTextureMode.None;
        public IsoCamData_Dll data;
        public float elaticity { get; set; }
        /// <summary>
        /// Size read from the camera in ensure_camera; set_size returns to it when no shake runs
        /// and rejects sizes more than 1 away.
        /// </summary>
        public float rawOrthsize { get; set; }
        public Vector2 followOffset { get; set; }
        public Rect renderArea { get; private set; }

        //用于地图的数据
        public Vector2 sceneSize = new Vector2(1024, 1024);
        /// <summary>
        /// Scene pixels per world unit; 1024 pixels at 40 per unit make a scene 25.6 units wide.
        /// </summary>
        public int pixelPerUnit = 40;
        public Sprite mapSprite;

        private Vector3 _lookat;
        /// <summary>
        /// False until the first UpdateFollow, which jumps to the target instead of easing.
        /// </summary>
        private bool _started;
        private Camera _camera;
        private Transform _transform;
        private float _currentSize;

        public Vector3 position => transform.position;

        public Quaternion rotation => transform.rotation;

        Transform ICameraControl.transform => transform;

        public Vector3 focusPosition { get; private set; }

        public CameraViewMode viewMode { get => CameraViewMode.BIRD; set { } }

        public Vector3 surface
        {
            get
            {
                Vector3 fwd = transform.forward;
                Vector3 r = transform.position;
                Ray ray = new Ray(r, fwd.normalized);
                var plane = new Plane(Vector3.up, 0);
                plane.Raycast(ray, out var distance);

                return fwd.normalized * distance + r;
            }
        }

        void ICameraControl.Rotate(CameraOrbit rot)
        {
        }

        void ICameraControl.ResetRotate()
        {
        }

        private List<IMovable> _lockList = new List<IMovable>();

        protected void Awake()
        {
            _transform = base.transform;

            // Must run before elaticity is read; ensure_camera skips the setup that needs data when
            // data is null.
            ensure_camera();

            elaticity = data ? data.elaticity : 1f;
            Shader.SetGlobalFloat("pure_ShadowIntensity", shadowIntensity);
            Shader.SetGlobalColor("pure_WeatherColor", Color.white);
        }

        private void ensure_camera()
        {
            if (_camera) return;
            _camera = GetComponent<Camera>();
            _camera.depthTextureMode = depthMode;
            var cullingMask = _camera.cullingMask;
            if (data) cullingMask &= ~data.ignoreLayers;
            _camera.cullingMask = cullingMask;
            rawOrthsize = _camera.orthographicSize; //基本尺寸，出地图时用的
            this._currentSize = _camera.orthographicSize;
            if (!data) return;

            // Aims the camera at the origin and records SceneCenter.cameraRotate, fixing the tilt
            // that later placements measure with.
            move_camera_to(Vector3.zero, true);

            if (data.type == pure.scene.enumerators.CameraType.SCENE)
            {
                SceneCenter.mainCamera = _camera;
                SceneCenter.camCtrl = this;
                if (Application.isPlaying)
                    base.gameObject.name = "__iso_cam_main__";
            }
        }

        //给镜头抖动用的，只能在zoomin和zoomout using
        private void set_size(float val)
        {
            // With rawOrthsize 5, a request of 6.5 is ignored while 5.8 is applied.
            if (Mathf.Abs(rawOrthsize - val) > 1f) return;

            if (Mathf.Abs(_currentSize - val) > 0.00001f)
            {
                _camera.orthographicSize = val;
                _currentSize = val;
            }
        }
        private static readonly Vector3[] frustum = new Vector3[4];

        public void UpdateFollow()
        {
            if (!data || !_camera) return;
            var tc = currentTarget;
            if (tc == null) return;

            IModelEntity modelTarget = tc as IModelEntity;

            // A target with stopCameraLock set leaves the camera where it is.
            if (modelTarget != null && modelTarget.attackCollection.stopCameraLock)
                return;

            focusPosition = tc.position;

            //特殊功能 替身移形
            if (modelTarget != null)
            {
                focusPosition = modelTarget.renderCollection.renderPos;
            }

            //要看的位置(物体脚下）
            var look = focusPosition + this.data.offset;

            Vector3 pos;

            float lerpVal;

            if (!this._started)
            {
                this._started = true;
                pos = look;
            }
            else
            {
                // Eases a fixed share per call: elaticity 0.5 closes 0.5% of the remaining gap
                // each call, so speed follows the call rate.
                lerpVal = 0.01f * elaticity;

                pos = Vector3.Lerp(this._lookat, look, lerpVal);
            }

            var offset = Vector3.zero; float orsize = 0f;

            // While a shake runs, its offset moves the point and its size zooms; otherwise the
            // size returns to rawOrthsize.
            if (shaker.Get(ref offset, ref orsize))
            {
                pos += offset;
                this.set_size(orsize);
            }
            else
            {
                this.set_size(this.rawOrthsize);
            }

            move_camera_to(pos);
        }

        private void move_camera_to(Vector3 look, bool rotate = false)
        {
            //用高度反差计算(3个位置为 （0，0，0） lookAt(0) + mxRadius, lookAt(0)+ height, mxRadius)
            var clipOffset = look.y + this.data.height;
            // Sine of the downward tilt; pointing 30° down gives 0.5, which doubles the scene's
            // depth in world units.
            var distorsion = -_transform.forward.y;

            var sceneSize = this.update_scene_size(distorsion); //这里是用镜头俯视角度的尺寸计算出来的有效范围

            // On failure the camera keeps the trial position set by calculate_boundary and
            // renderArea is not updated.
            if(!calculate_boundary(look, out var renderR)) return; 
            {
                // Stored before clamping, so easing keeps heading for the target while the view
                // rests against an edge.
                _lookat = look;

                //镜头在XZ的范围
                if (renderR.xMin < sceneSize.xMin)
                {
                    // The scene rect starts at 0, so xMin is the overrun; shifting by it moves the
                    // left edge to 0.
                    look.x -= renderR.xMin;
                    renderR.x = 0;
                }

                // If the view is wider than the scene both checks apply and the right edge wins,
                // leaving the left edge below 0.
                if (renderR.xMax > sceneSize.xMax)
                {
                    look.x -= renderR.xMax - sceneSize.xMax;
                    renderR.x = sceneSize.xMax - renderR.width;
                }

                if (renderR.yMin < sceneSize.yMin)
                {
                    look.z -= renderR.yMin;
                    renderR.y = 0;
                }

                if (renderR.yMax > sceneSize.yMax)
                {
                    look.z -= renderR.yMax - sceneSize.yMax;
                    renderR.y = sceneSize.yMax - renderR.height;
                }

                var lookpos = look;
                lookpos += Vector3.back * data.distance;
                lookpos.y = clipOffset;

                _transform.position = lookpos;
                if (rotate)
                {
                    _camera.transform.LookAt(look);

                    SceneCenter.cameraRotate = Quaternion.LookRotation(_transform.forward, _transform.up);
                }

                renderArea = renderR;
            }
        }

        /// <summary>
        /// Moves the camera to the unclamped trial position, projects the four viewport corners
        /// along forward onto y = 0 and returns their bounding box in XZ; false when the projection
        /// or corners are unusable.
        /// </summary>
        private bool calculate_boundary(Vector3 pos, out Rect r)
        {
            r = Rect.zero;
            //尝试如果在当前机位视口的区域
            pos += Vector3.back * data.distance;
            pos.y += this.data.height;
            _transform.position = pos;

            //frustum需要取一遍才算数,这点很重要
            var projMatrix = this._camera.projectionMatrix;

            if (VectorMath.IsNaN(ref projMatrix))
            {
                return false;
            }
            frustum[0] = _camera.ViewportToWorldPoint(new Vector3(0, 0));
            frustum[1] = _camera.ViewportToWorldPoint(new Vector3(1, 0));
            frustum[2] = _camera.ViewportToWorldPoint(new Vector3(1, 1));
            frustum[3] = _camera.ViewportToWorldPoint(new Vector3(0, 1));

            // Four corners all at the origin are treated as no usable view.
            if (frustum[0] == Vector3.zero && frustum[1] == Vector3.zero &&
               frustum[2] == Vector3.zero && frustum[3] == Vector3.zero)
            {
                return false;
            }

            var xzPlane = new Plane(Vector3.up, 0);
            var fwd = _transform.forward;
            for (var i = 0; i < 4; i++)
            {
                var ray = new Ray(frustum[i], fwd);
                xzPlane.Raycast(ray, out var distance);
                var worldPt = ray.GetPoint(distance);

                frustum[i] = worldPt;
                frustum[i] = new Vector3(frustum[i].x, frustum[i].z, 0);
            }

            r = RectMath2F.CaculateBoundary(frustum);
            return true;
        }

        private Rect update_scene_size(float distorsion)
        {
            // Example: 1024×1024 pixels at 40 per unit with distorsion 0.5 give a 25.6 × 51.2 unit
            // rect.
            return new Rect(0, 0, sceneSize.x / pixelPerUnit, sceneSize.y / pixelPerUnit / distorsion);
        }

        /// <summary>
        /// Scales X by pixelPerUnit and squeezes Z by the tilt; with height 3 and distance 4 the
        /// factor is 0.6, so (10, y, 5) at 40 per unit maps to (400, 120).
        /// </summary>
        public Vector2 World2Map(Vector3 pos)
        {
            var dir = new Vector3(0, data.height, data.distance).normalized;

            return new Vector2()
            {
                x = pos.x,
                y = pos.z * dir.y
            } * pixelPerUnit;
        }

        /// <summary>
        /// Inverse of World2Map with y set to 0: (400, 120) with the same data gives (10, 0, 5).
        /// </summary>
        public Vector3 Map2World(Vector2 pos)
        {
            var dir = new Vector3(0, data.height, data.distance).normalized;

            return new Vector3()
            {
                x = pos.x,
                y = 0,
                z = pos.y / dir.y
            } / pixelPerUnit;
        }

        public Sprite GetMap()
        {
            return this.mapSprite;
        }

        /// <summary>
        /// Returns the zoom of the first entry whose type flags overlap t, or 1 when none match.
        /// </summary>
        private float get_zoom(MapSize t)
        {
            for (var i = 0; i < zooms.Length; i++)
            {
                var z = zooms[i];
                if ((z.type & t) != 0)
                {
                    return z.zoom;
                }
            }

            return 1;
        }

        public float GetImageScale(MapSize type)
        {
            return get_zoom(type);
        }

        public float GetCoordiatorScale(MapSize type)
        {
            // Map image pixels per scene pixel times the zoom; a 512-wide sprite over a 1024-wide
            // scene gives 0.5, or 1 with no sprite.
            return (mapSprite ? mapSprite.rect.width / sceneSize.x : 1) * get_zoom(type);
        }

        public void MoveTo(IMovable tgt)
        {
            if (tgt != null)
                MoveTo(tgt.position);
        }

        /// <summary>
        /// Jumps to the position without easing or shake; _lookat is updated, so later follows ease
        /// on from here.
        /// </summary>
        public void MoveTo(Vector3 pos)
        {
            this.focusPosition = pos;//位置设置正确

            var look = pos + data.offset;

            move_camera_to(look);
        }

        public Rect CalcSceneSize()
        {
            var dir = new Vector3(0, data.height, data.distance).normalized;
            Vector3 distorsion = Vector3.one;
            distorsion.z = dir.y;
            return this.update_scene_size(distorsion.z);
        }


        public IMovable currentTarget
        {
            get
            {
                // The most recently assigned follower wins; the scene's follow target is used only
                // when none is assigned.
                if (_lockList.Count > 0)
                    return _lockList[_lockList.Count - 1];
                else
                    return SceneCenter.followTarget;
            }
        }

        public bool isLocked
        {
            get { return _lockList.Count > 0; }
        }

        public void AssignFollower(IMovable locker)
        {
            // Duplicates are ignored, so one RemoveFollower call releases a follower.
            if (!this._lockList.Contains(locker))
                this._lockList.Add(locker);
        }

        public void RemoveFollower(IMovable locker)
        {
            this._lockList.Remove(locker);
        }

        public void Add(ICameraViewportModifier m) { }

        public void Remove(ICameraViewportModifier m) { }

        protected void OnDestroy()
        {
            var me = this;
            // Compares plain references so only the registered controller clears the shared
            // SceneCenter entries.
            if ((object)me == (object)SceneCenter.camCtrl)
            {
                SceneCenter.camCtrl = null;
                SceneCenter.mainCamera = null;
            }
        }
    }
}
