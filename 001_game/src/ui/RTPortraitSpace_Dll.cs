/*
 * Builds the render camera's projection for a portrait render space from its camera settings,
 * fitting the view to the rect's aspect ratio, scaling it, and shifting it by the view rect's
 * center. Without settings, it only matches the camera aspect to the texture and resets the offset
 * to zero.
 */
using JetBrains.Annotations;
using UnityEngine;
using pure.ui;
using pure.utils.mathTools;

namespace game.ui
{
    [RequireComponent(typeof(PImage_Dll))]
    public abstract class RTPortraitSpace_Dll : RTSpaceCore
    {
        protected override void UpdateCameraProjection()
        {
            if (!renderCamera || !renderTexture)
                return;

            if (cameraSetting)
            {
                cameraSetting.ToCamera(renderCamera);
                var rect = rectTransform.rect;
                var viewSize = cameraSetting.size;
                float width = rect.width, height = rect.height;
                float scale;
                var rv = default(Matrix4x4);
                if (cameraSetting.orthographic)
                {
                    var ratio = width / height;
                    // Height comes from orthographicSize, and width keeps the rect's ratio: a
                    // 200×100 rect with size 5 gives 10 high by 20 wide.
                    height = 2 * cameraSetting.orthographicSize;
                    width = ratio * height;
                    rv = Perspective_LH.Orth(width, height, cameraSetting.nearClipPlane, cameraSetting.farClipPlane);
                    scale = cameraSetting.viewPort.y / viewSize.height;
                }
                else
                {
                    Perspective_LH.ViewLH(cameraSetting.fieldOfView, width / height, cameraSetting.nearClipPlane,
                        cameraSetting.farClipPlane, out rv);
                    scale = cameraSetting.viewPort.y / viewSize.height;
                }

                // In the column-major matrix, indices 0 and 5 hold the x and y scale, and 8 and 9
                // hold the off-center terms.
                rv[0] *= scale;
                rv[5] *= scale;
                var ofs = viewSize.center;
                // The center is converted to normalized device units: a center x of 10 in a width
                // of 100 shifts by 0.2.
                ofs.x = ofs.x / viewSize.width * 2;
                ofs.y = ofs.y / viewSize.height * 2;
                rv[8] += ofs.x;
                rv[9] += ofs.y;
                renderCamera.projectionMatrix = rv;
            }
            else
            {
                renderCamera.aspect = (float) renderTexture.width / renderTexture.height;
                Perspective_LH.Offset(renderCamera, Vector2.zero);
            }
        }
    }
}
