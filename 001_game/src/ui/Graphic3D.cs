/*
 * Lets a 3D object follow a UGUI element by mapping the element's screen bounds into a camera
 * frustum held by the nearest Canvas3D_Dll above it. OnEnable registers with that canvas and calls
 * OnEnter, and OnDisable calls OnExit, unregisters and clears the canvas reference. Render runs
 * the subclass's OnRender, then hands renderTarget to each IGraphic3DModifier component on the
 * same object. CalcWorldByAnchor and Setlayer read canvas settings, so they are only meaningful
 * while a canvas is attached.
 */
using pure.ui;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    /// <summary>
    /// 3D 版图象
    /// </summary>
    public abstract class Graphic3D : UIBehaviour
    {
        /// <summary>
        /// 3D版图象位置策略
        /// </summary>
        [System.Flags]
        public enum PositionPolicy
        {
            /// <summary>
            /// These are flag bits, so both can be set at once, as the default for policy does.
            /// </summary>
            CalcPosition = 0x01,
            CalcRotation = 0x02,
        }
        
        /// <summary>
        /// 3D位置主要计算策略
        /// </summary>
        public PositionPolicy policy = PositionPolicy.CalcPosition | PositionPolicy.CalcRotation;
        /// <summary>
        /// 包围框参考锚点
        /// </summary>
        public Vector2 anchor = new Vector2(0.5f, 0.5f);
        
        public abstract GameObject renderTarget { get; }

        /// <summary>
        /// Filled on first use by the rectTransform getter and reused after that.
        /// </summary>
        private RectTransform _rect;
        
        /// <summary>
        /// 是否立即加载:因为有时候界面是异步加载,3D需要强制实现,需要的时候可以开启这个选项
        /// </summary>
        public bool instantLoad;
        
        protected abstract void OnEnter();
        protected abstract void OnExit();
        protected abstract void OnRender();
        /// <summary>
        /// 层级发生了变化
        /// </summary>
        public abstract void OnOrderChange(int v);

        /// <summary>
        /// Set only while the object is enabled under a Canvas3D_Dll, and null otherwise, so
        /// cullMask and space then fall back to 0 and null.
        /// </summary>
        public Canvas3D_Dll canvas { get; private set; }
        public int cullMask => canvas? canvas.cullMask : 0;
        public Transform space => canvas ? canvas.space : null;

        protected RectTransform rectTransform
        {
            get
            {
                // Unity's overloaded null test also treats a destroyed component as missing, so
                // the reference is fetched again in that case.
                if(!_rect)_rect = GetComponent<RectTransform>();
                return _rect;
            }
        }
        
        protected sealed override void OnEnable()
        {
            // OnEnter and registration happen only when a canvas is found in the parents.
            canvas= GetComponentInParent<Canvas3D_Dll>();
            if (canvas)
            {
                canvas.Add(this);
                OnEnter();
            }
        }

        protected sealed override void OnDisable()
        {
            base.OnDisable();
            // No canvas check guards OnExit, so it runs even when OnEnable found no canvas and
            // OnEnter was never called.
            OnExit();
            if (canvas)
            {
                canvas.Remove(this);
                // Clearing the reference makes cullMask and space read 0 and null until the next
                // OnEnable.
                canvas = null;
            }
        }

        protected void MarkRebuild()
        {
            if(canvas)canvas.MarkRebuild();
        }
        
        /// <summary>
        /// 将UI的位置转到世界坐标系中
        ///
        /// 按照位置ANCHOR进行计算
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        protected Vector3 CalcWorldByAnchor(Vector2 c)
        {
            return CalcWorldByAnchor(rectTransform, c);
        }
        
        /// <summary>
        /// 将UI的位置转到世界坐标系中
        ///
        /// 按照位置ANCHOR进行计算
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        protected Vector3 CalcWorldByAnchor(RectTransform target, Vector2 c)
        {
            // canvas is used without a null check, so this must only be called while a canvas is
            // attached.
            Rect screen = canvas.screen;
            Camera camera = canvas.cam;
            Rect frustm = canvas.frustm; //相机视口
            Rect boundsRect = target.GetScreenBounds(); //UGUI边界  

            // Makes the bounds relative to the canvas screen rect's origin.
            boundsRect.position = boundsRect.position - screen.position; //UGUI边界偏移
            // If the camera sits at local z -10, every returned point gets z 10.
            float cameraPosZ = -camera.transform.localPosition.z;

            // c is a fraction of the bounds, so (0.5, 0.5) picks the centre and (0, 0) the corner
            // at the bounds position.
            Vector2 offset = new Vector2(boundsRect.width * c.x, boundsRect.height * c.y);
            Vector3 worldPos = boundsRect.position + offset;
            // Example: screen width 1000, point x 500, frustm.width 2, frustm.x -2 gives
            // 500/1000*2*2 - 2 = 0.
            worldPos.x = worldPos.x / screen.width * 2.0f * frustm.width + frustm.x; //X轴镜头视口偏移
            worldPos.y = worldPos.y / screen.height * 2.0f * frustm.height + frustm.y; //Y轴镜头视口偏移
            worldPos.z = cameraPosZ;
            return worldPos;
        }
        
        protected void Setlayer(GameObject go)
        {
            // The canvas cullMask value is passed as the layer to apply, and only when the canvas
            // has autoLayer on.
            if (canvas&&canvas.autoLayer)
            {
                go.transform.SetLayerRecusive(canvas.cullMask);
            }
        }

        internal void Render()
        {
            OnRender();

            // renderTarget is read after OnRender, so a subclass can create or swap the target
            // inside OnRender.
            var obj = renderTarget;
             
            if (!obj) return;
 
            using (var locker = default(RecycleListVO<IGraphic3DModifier>))
            {
                GetComponents(locker.list);
                foreach (var modifier in locker.list)
                {
                    // Modifiers run in the order GetComponents returns them, each receiving this
                    // graphic and its target.
                    modifier.Modify(this, obj);
                }
            }
        }
    }
}
