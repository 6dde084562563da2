/*
 * Positions the scene camera over a followed target and converts between world and map
 * coordinates. CameraSetting_Dll registers itself and its Camera in SceneCenter and GameTicker on
 * enable; its movement calls take the target from the follower list, or SceneCenter.followTarget
 * when the list is empty, and hand it to one follow strategy chosen by the view mode.
 * update_action rebuilds that strategy whenever the mode changes, so bird, third-person and
 * first-person behaviour each keep their own state. CameraShaker separately averages registered
 * shake offsets and sizes.
 */
namespace game.cam
{
    using UnityEngine;
    using UnityEngine.Sprites;
    using System.Collections.Generic;
    using pure.utils.mathTools;
    using ai.entity;
    using physic;
    using ui;
    using System;

    public abstract class CameraSetting_Dll:MonoBehaviour,ICameraControl
    {
        public CameraData_Dll data;

        /// <summary>
        /// Followers assigned through ICameraControl; the last one added is the current target, any
        /// entry makes isLocked true, and a follower already present is not added twice.
        /// </summary>
        private List<IMovable> _follows=new List<IMovable>(); 
        private Camera _cam;

        /// <summary>
        /// Viewport modifiers whose offsets calc_viewport averages; as a set, the same modifier
        /// counts once.
        /// </summary>
        private readonly HashSet<ICameraViewportModifier> _modifiers=new HashSet<ICameraViewportModifier>();

        /// <summary>
        /// World units per map unit: World2Map divides by it and Map2World multiplies by it.
        /// </summary>
        public float pixelPerUnit=0.5f;
        /// <summary>
        /// Multiplies the bird camera's distance ratio, which is then clamped to the same 0.5 to 5
        /// range.
        /// </summary>
        [Range(0.5f,5.0f)]
        public float scale=  1;
        public Sprite mapSprite;
        public Vector2 viewportOffset;
        /// <summary>
        /// Zoom factors matched by MapSize flags; get_zoom uses the first entry whose flags overlap
        /// the request.
        /// </summary>
        public MapZoom[] zooms=new MapZoom[1];

        public IMovable currentTarget{get {return _follows.Count>0 ? _follows[_follows.Count-1] : manager.SceneCenter.followTarget;}}
        public CameraShaker shaker{get; } =new CameraShaker();

        Vector3 ICameraControl.position{get {return transform.position;}}
        Quaternion ICameraControl.rotation{get {return transform.rotation;}}
        bool ICameraControl.isLocked{get {return _follows.Count>0;}}

        /// <summary>
        /// 变换坐标
        /// <para>将世界坐标，转为地图的画图坐标。即：右下角是原点;左边x，向上y。</para>
        /// </summary>
        public Vector2 World2Map (Vector3 pos)
        {
            // Example: world (10, y, 4) with pixelPerUnit 0.5 gives (20, 8), then the map sprite's
            // padding is subtracted; world y is dropped.
            var v =new Vector2 (){x=pos.x,y=pos.z};
            v/= pixelPerUnit;
            if (mapSprite)
            {
                var pd =DataUtility.GetPadding (mapSprite);
                v.x -= pd.x;
                v.y -= pd.y;
            }
            return v;
        }

        /// <summary>
        /// 变换坐标
        /// <para>将UI坐标，换原成世界坐标(当前是地图所处平面坐标)。即：右下角是原点;左边x，向上y。</para>
        /// </summary>
        public Vector3 Map2World (Vector2 screen)
        {
            // Inverse of World2Map: padding is added back before scaling, and y stays 0 unless the
            // follow target is a model entity whose nav scene has a height map, in which case the
            // point is moved onto that surface.
            if (mapSprite) {
                var pd =DataUtility.GetPadding (mapSprite);
                screen.x += pd.x;
                screen.y += pd.y;
            }

            var xv=new Vector3 (){x=screen.x*pixelPerUnit,z=screen.y*pixelPerUnit};
            {
                var timmy=manager.SceneCenter.followTarget;
                if (timmy is IModelEntity ie &&timmy.navScene!=null&&ie.navScene.HeightMap() ){
                    xv=ie.navScene.GetSurface (xv);
                }
                return xv;
            }
        }

        public Sprite GetMap () {
            return mapSprite;
        }

        /// <summary>
        /// 值越大，图越小
        /// </summary>
        private float get_zoom (MapSize t) {
            // Returns 1 when no entry matches, including when zooms is empty.
            for (int i=0; i<zooms.Length;i++)
            {
                var zz=zooms[i];
                if ((zz.type&t)!=0) {
                    return zz.zoom;
                }
            }
            return 1;
        }
        public float GetImageScale (MapSize type) {
            return get_zoom (type);
        }

        /// <summary>
        /// Returns the same factor as GetImageScale.
        /// </summary>
        public float GetCoordiatorScale (MapSize type) {
            return 1*get_zoom (type);
        }

        /// <summary>
        /// _action is the active strategy and _cmode the mode it was built for; _vmode is the
        /// requested mode, so the two differ until update_action runs.
        /// </summary>
        private IFollowAction _action;
        private CameraViewMode _cmode;
        [SerializeField]
        private CameraViewMode _vmode=  CameraViewMode.TPS;

        public float elaticity{get;set;}
        public float rawOrthsize{get;set; }

        CameraViewMode ICameraControl.viewMode{get {return _vmode;}
            set {_vmode=value;}}

        public Vector3 focusPosition{get {return currentTarget.position;}}

        public Vector3 surface 
        {
            get 
            {
                // The point where the camera's forward line meets the world y=0 plane, using the
                // distance Plane.Raycast writes to enter.
                var dir=  transform.forward;
                var ray=  new Ray (transform.position,  dir.normalized);
                var plane =new Plane (Vector3.up,  0);
                float enter= 0;  
                plane.Raycast (ray, out enter );
                return     dir.normalized*enter  +transform.position;      
            }
        }

        void ICameraControl.RemoveFollower (IMovable locker)
        {
            _follows.Remove (locker );
        }

        void ICameraControl.Add (ICameraViewportModifier m)
        {
            _modifiers.Add (m);
        }
        void ICameraControl.Remove (ICameraViewportModifier m)
        {
            _modifiers.Remove (m);
        }

        /// <summary>
        /// Offsets (2,0) and (0,4) average to (1,2); with no modifiers the result is zero.
        /// </summary>
        private Vector2 calc_viewport ()
        {
            if (_modifiers.Count==0) return Vector2.zero;
            Vector2 vec=new Vector2 ();
            foreach (var xm in _modifiers)
            {
                vec+=xm.offset;
            }
            return vec/_modifiers.Count;
        }

        Transform ICameraControl.transform{get{return  transform ;}}

        void ICameraControl.AssignFollower (IMovable locker)  
        {
            if (!_follows.Contains (locker))
            { _follows.Add (locker);}
        }

        private void copy_setting ()
        {
            // Clears the ignored layer bits from the current mask, so repeated calls give the same
            // mask: 0b1111 with ignoreLayers 0b0100 becomes 0b1011.
            var defaultCulling= _cam.cullingMask ;
            var cullings = defaultCulling & ~data.ignoreLayers;
            _cam.cullingMask = cullings;
            _cam.fieldOfView=data.fov;
            _cam.nearClipPlane=data.nearClipPlane; 
        }

    
        protected void Awake ()
        {
        }

        protected void OnEnable ()
        {
            // The Camera component and data are read here, so both must exist before enable; the
            // MainCamera tag lets Camera.main resolve to this camera.
            _cam= GetComponent<Camera> ();
            elaticity =data.elaticity;
            copy_setting () ;   
            manager.SceneCenter.camCtrl = this ;   
            manager.SceneCenter.mainCamera = _cam;
            pure.ticker.GameTicker.mainCamera=_cam;
            if (tag!="MainCamera")
                tag= "MainCamera";
        }

        protected void OnDisable ()
        {
            // Clears the shared references only if they still point here, so disabling this does
            // not clear another camera that took over.
            if (manager.SceneCenter.camCtrl == this )
            { 
                manager.SceneCenter.camCtrl = null ;   
                manager.SceneCenter.mainCamera = null ;
            }
            if (pure.ticker.GameTicker.mainCamera== _cam)
            {
                pure.ticker.GameTicker.mainCamera =null;
            }
        }

        private void update_action ( ) 
        {      
            // Builds a strategy on first use and whenever the mode changed since the last build,
            // calling Exit on the old one and Enter on the new; an unknown mode throws.
            if (_cmode !=_vmode || _action==null)
            {
                if (_action!=null) {
                    _action.Exit ();
                }
                _cmode=_vmode;
                switch (_vmode) 
                {
                case    CameraViewMode.BIRD: 
                    _action=new follow_bird ();
                    break;
                case    CameraViewMode.TPS:
                    _action=new follow_tps ();
                    break;
                case    CameraViewMode.FPS:
                    _action=new follow_fps ();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
                }
                _action.Enter (this);	
            }	
        }

        public void MoveTo (IMovable t)
        {
            // Movement calls are ignored until OnEnable has found the Camera.
            if (_cam) 
            {
                update_action();
                if (_action != null) 
                {
                    _action.MoveTo(t);
                }
            }
        }

        public void MoveTo(Vector3 pos )
        {
            if (_cam ) 
            {
                update_action( ) ;
                if (_action !=null)
                { 
                    _action.MoveTo(pos);
                }
            } 
        }   

        public void UpdateFollow ()
        {
            if (!_cam) 
            {
                return;
            }

            // viewportOffset is refreshed on every follow, so it reflects modifiers added or
            // removed since the previous call.
            var target = currentTarget;
            if ( target!=null)
            {
                update_action();
                if ( _action !=null) 
                {      
                    _action.Follow(target);
                    viewportOffset = calc_viewport();
                    Perspective_LH.   Offset(_cam,   -  viewportOffset);
                }
            }
        }

        public void Rotate (CameraOrbit rot)
        {
            if (!_cam) 
            {
                return;
            }

            var target = currentTarget;
            if ( target !=null) 
            {
                update_action( ) ;
                if (_action!=null) 
                {
                    _action.Rotate(target, rot);
                }
            }
        }
    
        public void ResetRotate ( )
        {
            if (!_cam) 
            {
                return;
            }
            
            var target = currentTarget;
            if (target !=null) 
            {
                update_action();
                if ( _action!=null)
                { 
                    _action.Reset (target);
                }
            }
        }

        private interface IFollowAction
        {
            void Enter (CameraSetting_Dll setting);
            void Exit ();
            void Rotate (IMovable t, CameraOrbit rot);
            void MoveTo(IMovable t);
            void MoveTo(Vector3 pos);
            void Follow(IMovable t);
            void Reset(IMovable t);
        }

        /// <summary>
        /// Top-down view: the look point is the target plus data.offset, smoothed over calls, and
        /// the camera sits at data.backward scaled by the scene's distance ratio; rotation and
        /// reset do nothing.
        /// </summary>
        private class follow_bird : IFollowAction
        {
            private CameraSetting_Dll _setting;
            private CameraData_Dll _data;
            private Transform _transform;
            private Camera _cam;
            private Vector3 _focus;
         
            private bool _started;
            private Vector3 _lookat;
            private Vector3 _verlocity;

            public void Enter(CameraSetting_Dll setting) 
            {
                _setting = setting;
                _data = _setting.data;
                _transform = setting.transform;
                _cam = setting.GetComponent<Camera>();
            }

            public void Exit()
            {
             
            }

            public void Rotate(IMovable t, CameraOrbit rot)
            {
             
            }

            public void Follow(IMovable t)
            {
                if (!_data || !_transform ||t==null) {
                    return;
                }

                _focus = t.position;
                var model_chara = t as IModelEntity;
                // Following pauses while a model entity's attack collection sets stopCameraLock;
                // other targets are followed.
                if (model_chara == null || !model_chara.attackCollection.stopCameraLock)
                {

                    var ofs = _data.offset;
                    var target = _focus + ofs;
                    Vector3 lookat;
                    // The first follow snaps to the target; later ones use SmoothDamp with the
                    // elasticity clamped to 0..1 as smooth time, carrying velocity in _verlocity.
                    if (!_started)
                    {
                        lookat = target;
                        _started = true;
                    }
                    else
                    {
                        var elastic = Mathf.Max(0, Mathf.Min(_setting.elaticity, 1));
                        lookat = Vector3.SmoothDamp(_lookat, target, ref _verlocity , elastic);
                    }

                    // Example: ratio 1.2 and scale 2 give 2.4, inside the clamp, so the camera
                    // sits at lookat + backward * 2.4.
                    var distanceRatio =manager.SceneCenter.cameraDistanceRatio ;
                    
                    distanceRatio *= _setting.scale;

                    if (distanceRatio < 0.5f)
                    {
                        distanceRatio = 0.5f;
                    }
                    if (distanceRatio > 5f)
                    {
                        distanceRatio = 5f;
                    }

                    var distance = _data.backward * distanceRatio;
                    var position = lookat + distance;                 
                    _transform.position = position;
                    _transform.LookAt(lookat);
                    _lookat = lookat;
                    // Reapplies culling, field of view and near plane from data on each follow.
                    _setting.copy_setting();
                    // The far plane scales with the ratio but never drops below data.farClipPlane:
                    // ratio 2.4 gives 2.4 times, ratio 0.7 gives 1 times. It is written only on a
                    // change above 0.001.
                    var far = distanceRatio;
                    if (far < 1)
                    {
                        far = 1;
                    }

                    var farplane = _data.farClipPlane * far;

                    if (Mathf.Abs(farplane - _cam.farClipPlane) >0.001f ) _cam.farClipPlane = farplane;
                }
            }

            public void MoveTo(IMovable t)
            {
                MoveTo (t.position);
            }

            public void Reset(IMovable t) { }  

            /// <summary>
            /// Snaps without smoothing or distance scaling; setting _lookat makes the next smoothed
            /// follow start from here.
            /// </summary>
            public void MoveTo(Vector3 pos)
            {
                _lookat = pos + _data.offset;
                var position = _lookat + _data.backward;                
                _transform.position = position;   
            } 
        }

        /// <summary>
        /// First-person view: yaw is stored on the character's orientation and pitch on this
        /// object; the camera sits at the character's position plus fpsOffset rotated by yaw.
        /// Non-model targets and MoveTo with a position are ignored.
        /// </summary>
        private class follow_fps : IFollowAction
        {
            private CameraSetting_Dll _setting;
            
            private Transform transform
            {
                get{return _setting.transform;}
            }

            private float _pitch;

            private CameraData_Dll data
            {
                get{ return _setting.data;}
            }

            public void Enter(CameraSetting_Dll setting)
            {
                _setting = setting;
            }

            public void Exit()
            {
            }

            public void Rotate(IMovable t, CameraOrbit rot)
            {
                if (t is IModelEntity chara ) 
                {
                    // Angles over 180 are shifted down by 360 once so the clamp works on a signed
                    // range; yaw 350 becomes -10 before the yawLimit clamp. The clamped yaw turns
                    // the character itself.
                    var ori = chara.orientation+ rot.deltaYaw;
                    var filter = rot.deltaPitch;
                    var pitch = _pitch +filter ;
                    if (ori > 180) ori  -= 360;
                    if (pitch > 180) pitch  -= 360;                 


                    ori = Mathf.Clamp(ori ,data.yawLimit.x ,data.yawLimit.y);
                    pitch = Mathf.Clamp(pitch ,  data.pitchLimit.x,data.pitchLimit.y);   


                    chara.orientation =ori;
                    _pitch = pitch ;    
                }
            }


            private void run (IMovable t) 
            {
                if (t is IModelEntity chara)
                {
                    var ori =chara.orientation; 

                    var dir = new Vector3 ( _pitch, ori, 0  );
                    var rotation  = Quaternion.Euler (dir);
                    transform.rotation = rotation;

                    var ofs = chara.position + VectorMath.Rotate ( data.fpsOffset ,ori );
                    transform.position = ofs;    
                }
            }

            public void MoveTo (IMovable t) 
            {
                run (t);
            }

            public void Follow(IMovable t)
            {
                run (t);     
            }

            public void Reset (IMovable t)
            {
             
            }

            public void MoveTo(Vector3 pos)
            {
            
            }
        }

        /// <summary>
        /// Third-person orbit: _backward holds the camera's horizontal distance (x) and height (y)
        /// behind the pivot, the target position plus tpsOffset, and _prehead the last pivot seen.
        /// Orbiting changes _backward; following drifts it back toward the configured value.
        /// </summary>
        private class follow_tps : IFollowAction
        {
            private CameraSetting_Dll _setting;

            private Transform transform
            {
                get { return _setting.transform;}
            }

            private CameraData_Dll data
            {
                get { return _setting.data; }
            }
            private Vector2 _backward;
            private Vector3 _prehead;

            public void Enter(CameraSetting_Dll setting)
            {
                _setting = setting;
                // data.backward (0, 3, -7) gives (7, 3). Reset then runs on the current target,
                // which may be SceneCenter.followTarget.
                _backward = new Vector2(-data.backward.z , data.backward.y);
                Reset(_setting.currentTarget);
            }


            public void Exit()
            {
            }

            public void Rotate(IMovable t, CameraOrbit rot)
            {
                // Euler angles come in 0..360, so each over 180 is made negative before the deltas
                // and the yaw and pitch limits are applied.
                Quaternion quat = transform.rotation;
                var rote = quat.eulerAngles;

                if (rote.x > 180) rote.x -= 360;
                if (rote.y > 180) rote.y -= 360;
                if (rote.z > 180) rote.z -= 360;

                var xrot =rote.y +rot.deltaYaw ;
                var yrot =rote.x +rot.deltaPitch ;

                xrot = Mathf.Clamp(xrot ,data.yawLimit.x ,data.yawLimit.y);
                yrot = Mathf.Clamp(yrot ,  data.pitchLimit.x,data.pitchLimit.y);                   

                // The current camera-to-pivot distance is kept and split by pitch: distance 10 at
                // 30 degrees gives height 5 and horizontal 8.66. The horizontal part is rotated by
                // yaw, height added back, and the result capped at tpsMaxDistance.
                var source = t.position + data.tpsOffset;
                var direction = transform.position - source;
                var backDistance = direction.magnitude;
                
                this._backward.y = Mathf.Sin(yrot * Mathf.Deg2Rad) * backDistance;
                this._backward.x = Mathf.Cos(yrot * Mathf.Deg2Rad) * backDistance;
                if (this._backward.x < 0)
                {
                    this._backward.x = -this._backward.x;
                }
                this._prehead = source;

                var backward = VectorMath.Rotate(Vector3.back * this._backward.x, xrot);                  
                backward.y += this._backward.y;
                var dis = data.tpsMaxDistance;
                if (backward.magnitude > dis) {
                    backward = backward.normalized * dis;
                }

                var position = source + backward;
                // The camera moves only if fps_limit_position accepts the position; otherwise it
                // stays put.
                if (fps_limit_position(t, ref position  , source))
                {
                    transform.position =position ;
                    transform.LookAt(source);      
                }                                        
            }   
    
            /// <summary>
            /// Without a nav scene (non-model target or null scene) the height is only clamped to
            /// at least 0 and the position accepted; otherwise FindCameraPosition may adjust pos
            /// and decides acceptance.
            /// </summary>
            private static bool fps_limit_position(IMovable e, ref Vector3 pos, Vector3 look)
            {
                IPhysicScene scene;
                if (e is IModelEntity model_chara)
                {
                    scene = e.navScene;
                }else
                {
                    if (pos.y  < 0) pos.y = 0;
                    return true;
                }
                
                if (scene==null)
                {
                    if (pos.y  < 0) pos.y = 0;
                    return true;
                }
                return  scene.FindCameraPosition( ref pos, look);
            } 

            public void MoveTo(IMovable t)
            {
                move_to (t, false);
            }

            public void Follow(IMovable t)
            {
                move_to(t, true);
            }

            /// <summary>
            /// Places the camera straight behind the character's facing at the current _backward,
            /// capped at tpsMaxDistance; non-model targets are left alone.
            /// </summary>
            public void Reset(IMovable t)
            {
                var chara =t as IModelEntity;
                if (chara != null) 
                {
                    var source = t.position + data.tpsOffset;
                    if (this._backward.x < 0) this._backward.x = -this._backward.x; 
                    _prehead = source;

                    var backward = VectorMath.Rotate(Vector3.back * this._backward.x, chara.orientation);  
                    backward.y += this._backward.y;
                    var dis = data.tpsMaxDistance;

                    if (backward.magnitude > dis)
                    {
                        backward = backward.normalized * dis;
                    }
                    var position = source + backward;

                    if (fps_limit_position(t, ref position  , source))
                    {
                        transform.position =position ;
                        transform.LookAt(source);      
                    }                                        
                }
            }     

            public void MoveTo(Vector3 pos)
            {
            }

            private  void move_to (IMovable t, bool tween)
            {
                var source = t.position + data.tpsOffset;

                // Vector3 inequality is approximate, so tiny jitters do not count as moving. Each
                // move lerps _backward toward the configured value by restoreElaticity: (8.66, 5)
                // toward (7, 3) at 0.1 gives (8.494, 4.8).
                var we_already_move = _prehead != source; 
                _prehead = source;
                if (we_already_move)
                {
                    Vector2  b=new Vector2();
                    b.x = -data.backward.z;
                    b.y = data.backward.y;
                    var back = Vector2.Lerp(_backward, b, data.restoreElaticity);
                    _backward = back;
                }

                // The direction is the camera's current offset from the target passed through
                // ToVec2 and ToVec3, so it follows from where the camera already is rather than
                // from the character's facing.
                var headBack = VectorMath.ToVec3(VectorMath.ToVec2(transform.position - t.position));
                var backward = headBack.normalized * _backward.x;
                backward.y += _backward.y;

                var dis = data.tpsMaxDistance;

                if (backward.magnitude > dis)
                {
                    backward = backward.normalized * dis;
                }
                var position = source + backward;
                if (fps_limit_position(t, ref position  , source)) 
                {
                    if (tween)
                    {
                        // Follow eases by data.elaticity per call, e.g. 0.2 covers a fifth of the
                        // gap; MoveTo jumps straight there.
                        position = Vector3.Lerp(transform.position, position , data.elaticity);
                    }
                    transform.position =position ;
                    transform.LookAt(source);      
                }
            }
        }
    }

    /// <summary>
    /// One shake contribution whose offset and size CameraShaker averages with the others.
    /// </summary>
    public class CameraShakeCeoff
    {
        public Vector3 offset;
        public float size;
    }

    /// <summary>
    /// 计算相机偏移与远近
    /// </summary>
    public class CameraShaker
    {
        /// <summary>
        /// Reference-keyed, so an instance counts once; every access locks it, so Add and Remove
        /// cannot change it during Get's enumeration.
        /// </summary>
        private readonly HashSet<CameraShakeCeoff> _ceoffs = new HashSet<CameraShakeCeoff>();

        public void Add (CameraShakeCeoff ceoff)
        {
            lock (_ceoffs)
            {
                _ceoffs.Add (ceoff);
            }
        }

        public void Remove (CameraShakeCeoff ceoff)
        {
            lock (_ceoffs)
            {
                _ceoffs.Remove (ceoff);
            }
        }

        /// <summary>
        /// Adds the average of all contributions to the caller's values; with none it returns false
        /// and leaves them unchanged. Offsets (0,1,0) and (0,3,0) with sizes 1 and 3 add (0,2,0)
        /// and 2.
        /// </summary>
        public bool Get (ref Vector3 offset, ref float cameraSize)
        {
            lock (_ceoffs)
            {
                if (_ceoffs.Count == 0)
                {
                    return false;
                }
                Vector3 sumOffset = Vector3.zero;
                float sumSize = 0;
                foreach (var camCeoff in _ceoffs)
                {
                    sumOffset += camCeoff.offset;
                    sumSize += camCeoff.size;
                }
                offset += sumOffset / _ceoffs.Count;
                cameraSize += sumSize / _ceoffs.Count;
                return true;
            }
        }
    }
}
