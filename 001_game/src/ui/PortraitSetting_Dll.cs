/*
 * Holds the camera settings for a portrait render and copies most of them onto a camera through
 * ToCamera. Members marked BlackList are kept out of the XLua bindings, and guiAction is invoked
 * from OnGUI when it is set.
 */
using System;
using UnityEngine;
using XLua;


namespace game.ui
{
    public abstract class PortraitSetting_Dll : MonoBehaviour
    {
        /// <summary>
        /// The default rect is centred on the origin, spanning 300 by 400 from (-150, -200).
        /// </summary>
        public Rect size = new Rect(-150, -200, 300, 400);
        public Vector3 position = Vector3.zero;
        public Quaternion rotate = Quaternion.identity;
        public Vector2 viewPort = new Vector2(1280, 720);
        public float fieldOfView = 45f;
        public float farClipPlane = 2000f;
        public float nearClipPlane = 0.01f;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0, 0, 0, 0);
        public CameraClearFlags clearFlags = CameraClearFlags.Color;
        public bool orthographic = false;
        public bool allowHDR = false;
        public bool allowMSAA = false;
        [NonSerialized][BlackList] public Action guiAction;

        [BlackList] public float sceneViewSize;
        [BlackList] public Quaternion sceneViewRotation;
        [BlackList] public Vector3 sceneViewPivot;
        [BlackList] public bool sceneViewOrtho;

        /// <summary>
        /// Position and rotation are applied as local values, so they are relative to the camera's
        /// parent. Size and viewPort are not copied here.
        /// </summary>
        public void ToCamera(Camera cam)
        {
            cam.fieldOfView = fieldOfView;
            cam.farClipPlane = farClipPlane;
            cam.nearClipPlane = nearClipPlane;
            cam.transform.localPosition = position;
            cam.transform.localRotation = rotate;
            cam.orthographic = orthographic;
            cam.orthographicSize = orthographicSize;
            cam.allowHDR = allowHDR;
            cam.allowMSAA = allowMSAA;
            cam.clearFlags = clearFlags;
            cam.backgroundColor = backgroundColor;
        }

        [BlackList]
        internal void OnGUI()
        {
            if (guiAction != null) guiAction();
        }
    }
}
