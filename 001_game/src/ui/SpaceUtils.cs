/*
 * Fits a portrait camera to a UI rect. Each helper builds a left-handed perspective from the
 * setting's field of view and clip planes at the rect's aspect, scales its x and y terms, sets the
 * off-centre terms m02 and m12, and assigns camera.projectionMatrix. Crop also limits camera.rect
 * to the rect's share of pixelSize; Scale first copies the setting onto the camera with ToCamera.
 */
using pure.ui;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ui
{
	internal static class SpaceUtils
	{
		internal static void  Crop(Camera camera, RectTransform ui, Vector2 pixelSize, PortraitSetting_Dll data, bool autoscale)
		{
			Rect viewPort = new Rect(0f, 0f, data.viewPort.x, data.viewPort.y);
			
			Rect rect = new Rect(Vector2.zero, pixelSize);
			Rect rt = ui.CalcScreenArea();
			// Example: a screen area of (100, 50, 200, 300) on an 800 x 600 target gives a
			// viewport rect of (0.125, 0.083, 0.25, 0.5).
			camera.rect = new Rect(rt.x / rect.width, rt.y / rect.height, rt.width / rect.width, rt.height / rect.height);
			
			float width = rt.width;
			float height = rt.height;
			Matrix4x4 proj = default;
			Perspective_LH.ViewLH(data.fieldOfView, width / height, near: data.nearClipPlane, far: data.farClipPlane, out proj);
			//计算显示区域的大小
			float width2 = data.size.width;
			float height2 = data.size.height;
			//宽度映射
			float scale = viewPort.height / height;
			if (autoscale)
				scale *= height / height2;

			proj.m00 *= scale;
			proj.m11 *= scale;
			
			proj.m02 = (data.size.x + width2 * 0.5f) / width2 * 2f;
			proj.m12 = ((0f - (data.size.y + height2 * 0.5f)) / height2 * 2f);
			camera.projectionMatrix = proj;
		}
		
		internal static void Scale(Camera camera, RectTransform ui, PortraitSetting_Dll data)
        {
            data.ToCamera(camera);

            Rect viewport = new Rect(0f, 0f, data.viewPort.x, data.viewPort.y);
            var screenArea = ui.CalcScreenArea();
            Rect clipRect = screenArea;
            float width = clipRect.width;
            float height = clipRect.height;
            Matrix4x4 proj = default;
            Perspective_LH.ViewLH(data.fieldOfView, width / height, near: data.nearClipPlane, far: data.farClipPlane,
                out proj);
            float scale = (screenArea.height / height) * (viewport.height / data.size.height);
            proj.m00 *= scale;
            proj.m11 *= scale;
            var remainArea = screenArea;
            remainArea.x -= clipRect.x;
            remainArea.y -= clipRect.y;
            proj.m02 = (1f - remainArea.width / width) - remainArea.x / width * 2f;
            proj.m12 = (1f - remainArea.height / height) - remainArea.y / height * 2f;
            camera.projectionMatrix = proj;
        }
	}
}
