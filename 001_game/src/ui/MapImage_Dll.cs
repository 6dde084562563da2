/*
 * Draws a map sprite as a UI graphic that is shifted by a map offset, rotated by the camera angle
 * and clipped to this element's rect. When follow is set, each tick converts the followed entity's
 * world position to map coordinates and stores it in _offset, less half the sprite's unpadded
 * size. It then marks the mesh dirty and passes the coordinate to the parent MapControl_Dll.
 * OnPopulateMesh turns _offset and _cameraRot into a quad, clips it to the rect when it spills
 * over, and records the drawn outline in _contours for raycast hit tests. The coordinate retriever
 * methods use the same half-size, rotation and rect-centre steps to convert between map and local
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;
using game.ai.entity;
using game.cam;
using game.manager;
using pure.ticker;
using pure.ui;
using pure.utils.mathTools;
using pure.utils.memory;

namespace game.ui
{
	public abstract class MapImage_Dll : ImageCore, IImage, IMapControl, ITicker, IMapCoordinatorRetriever
	{
		/// <summary>
		/// When false, Tick returns at once and _offset keeps its last value.
		/// </summary>
		public bool 			follow;
		/// <summary>
		/// Outline of the mesh last built by OnPopulateMesh, in local coordinates; an empty list
		/// makes every hit test fail.
		/// </summary>
		readonly List<Vector3> _contours = new List<Vector3>();
		[SerializeField]
		float 					_cameraRot;
		[SerializeField]
		Vector2 				_offset;
		MapControl_Dll 			_map;

		Vector2 IMapControl.offset { set {} }

		float IMapControl.cameraRotate
		{
			set
			{
				// Changes under 0.001 degrees are ignored so jitter does not rebuild the mesh;
				// layout is dirtied too because the preferred size depends on the angle.
				if (Mathf.Abs(_cameraRot - value) > 0.001f)
				{
					_cameraRot = value;
					SetVerticesDirty();
					SetLayoutDirty();
				}
			}
		}

		/// <summary>
		/// Preferred size is the bounding box of the rotated sprite, so a layout can show it whole.
		/// </summary>
		public override float preferredWidth => calc_prefer_size().x;
		public override float preferredHeight => calc_prefer_size().y;

		void ITicker.Tick(double now)
		{
			if (!follow)
				return;
			
			var camCtrl = SceneCenter.camCtrl;
			if (camCtrl == null)
				return;
			var followTarget = SceneCenter.followTarget;
			// Only model entities are followed; any other target leaves the map where it is.
			if (!(followTarget is IModelEntity)) 
				return;

			var position = followTarget.position;
			var offset = camCtrl.World2Map(position);

			if (offset != _offset)
			{
				_offset = offset;
				var spr = activeSprite;
				if (spr)
				{
					var rectSize = spr.rect.size;
					// GetPadding gives left, bottom, right, top, so width drops x and z and height
					// drops y and w; e.g. a 512x512 rect with 16 px on each side gives 480x480 and
					// a half size of 240x240.
					var sprPadding = DataUtility.GetPadding(spr);
					var sprWidth = rectSize.x - sprPadding.x - sprPadding.z;
					var sprHeight = rectSize.y - sprPadding.y - sprPadding.w;
					Vector2 sprSize = new Vector3(sprWidth*0.5f, sprHeight*0.5f, 0);
					_offset -= sprSize;
				}
				SetLayoutDirty();
				SetVerticesDirty();
				// The parent map control gets its own coordinate for the same world position, only
				// when its conversion succeeds.
				if (_map && _map.TryWorld2Map(position, out Vector2 coor))
				{
					_map.SetOffset(coor);
				}
			}
		}

		void IMapControl.OnSceneChange()
		{
			
		}

		bool IMapCoordinatorRetriever.TryWorldToScreen(ICameraControl cam, Vector3 world, out Vector2 screen)
		{
			screen = cam.World2Map(world);
			var spr = activeSprite;
			if (spr)
			{
				var rect = spr.rect;
				var rectSize = rect.size;
				var sprPadding = DataUtility.GetPadding(spr);
				var sprWidth = rectSize.x - sprPadding.x - sprPadding.z;
				var sprHeight = rectSize.y - sprPadding.y - sprPadding.w;
				Vector2 sprSize = new Vector3(sprWidth*0.5f, sprHeight*0.5f, 0);
				// Zeroing the position makes center half the pixel-adjusted size, so the result is
				// measured from the element's middle.
				rect = GetPixelAdjustedRect();
				rect.position = Vector2.zero;
				var center = rect.center;
				screen = rotate(screen - sprSize, Vector2.zero, _cameraRot) - center;
			}
			return true;
		}

		bool IMapCoordinatorRetriever.TryScreenToWorld(ICameraControl cam, Vector2 screen, out Vector3 world)
		{
			var spr = activeSprite;
			if (spr)
			{
				var rect = spr.rect;
				var rectSize = rect.size;
				var sprPadding = DataUtility.GetPadding(spr);
				var sprWidth = rectSize.x - sprPadding.x - sprPadding.z;
				var sprHeight = rectSize.y - sprPadding.y - sprPadding.w;
				Vector2 sprSize = new Vector3(sprWidth*0.5f, sprHeight*0.5f, 0);
			
				var offset = _offset;
				rect = GetPixelAdjustedRect();
				var center = rect.center;
				// Reverses the forward steps: unrotate about the rect centre, add the half size
				// back, then add _offset to get a map point; with no sprite the input point is
				// used unchanged.
				screen = rotate(screen - center, Vector2.zero, -_cameraRot) + sprSize;
				screen = screen + offset;
			}

			// Without a camera control the map point is returned as a world point with z 0.
			world = cam != null ? cam.Map2World(screen) : (Vector3) screen;
			return true;
		}

		/// <summary>
		/// Rotates the unpadded sprite rectangle about its centre and takes the corner bounds; e.g.
		/// 200x100 at 90 degrees gives 100x200, and at 45 degrees about 212x212.
		/// </summary>
		Vector2 calc_prefer_size()
		{
			var spr = activeSprite;
			if (!spr)
			{
				return Vector2.zero;
			}

			var rect = spr.rect;
			var sprSize = rect.size;
			var padding = DataUtility.GetPadding(spr);
			var sprWidth = sprSize.x - padding.x - padding.z;
			var sprHeight = sprSize.y - padding.y - padding.w;
			var outer = new Vector4(0, 0, 0 + sprWidth, 0 + sprHeight);
			// The array must hold at least four entries; only indices 0 to 3 are written here.
			var verts = VectorMath.verts;
			verts[0] = new Vector3(outer.x, outer.y);
			verts[1] = new Vector3(outer.x, outer.w);
			verts[2] = new Vector3(outer.z, outer.w);
			verts[3] = new Vector3(outer.z, outer.y);
			var sprSizeHalf = new Vector3(sprWidth*0.5f, sprHeight*0.5f, 0);
			for (var i = 0; i < 4; i++)
			{
				verts[i] = rotate(verts[i], sprSizeHalf, _cameraRot);
			}
			var rect2 = RectMath2F.CaculateBoundary(verts);
			return rect2.size;
		}

		protected override void Awake()
		{
			base.Awake();
			_map = GetComponentInParent<MapControl_Dll>();
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			var spr = activeSprite;
			if (!spr)
				return;
			
			var verts = VectorMath.verts;
			var ctx = new CalcContext()
			{
				sprPadding = DataUtility.GetPadding(spr),
				sprOuter = DataUtility.GetOuterUV(spr),
				sprSize = spr.rect.size,
				rect = GetPixelAdjustedRect(),
			};
			calc_rotated_verts(verts, ref ctx);
			_contours.Clear();
			// A plain quad with the sprite's outer UVs is enough when all four rotated corners lie
			// inside the rect, allowing 0.001 beyond its edges; otherwise the quad is clipped.
			if (!need_cut(verts, ref ctx))
			{
				var uvs = VectorMath.uvs;
				uvs[0] = new Vector2(ctx.sprOuter.x, ctx.sprOuter.y);
				uvs[1] = new Vector2(ctx.sprOuter.x, ctx.sprOuter.w);
				uvs[2] = new Vector2(ctx.sprOuter.z, ctx.sprOuter.w);
				uvs[3] = new Vector2(ctx.sprOuter.z, ctx.sprOuter.y);
				vh.Clear();
				var color32 = (Color32) color;
				for (var i = 0; i < 4; i++)
				{
					vh.AddVert(verts[i], color32, uvs[i]);
					// _contours was cleared above, so after either path it holds exactly the drawn
					// outline.
					_contours.Add(verts[i]);
				}
				vh.AddTriangle(0, 1, 2);
				vh.AddTriangle(2, 3, 0);
				return;
			}

			calc_coutours(verts, ref ctx);

			for (var i = 0; i < _contours.Count; i++)
			{
				var uv = calc_uv(_contours[i], ctx);
				vh.AddVert(_contours[i], color, uv);
			}
			// Draws the clipped polygon as a fan from its first point; five points give (0,1,2),
			// (0,2,3), (0,3,4), and fewer than three give nothing.
			for (var i = 1; i < _contours.Count - 1; i++)
			{
				vh.AddTriangle(0, i, i + 1);
			}
		}

		/// <summary>
		/// Inverts calc_rotated_verts to recover a point's position in the sprite, then maps it
		/// linearly into the outer UV rectangle; e.g. x 120 of a 480 wide sprite lands a quarter of
		/// the way from outer.x to outer.z.
		/// </summary>
		Vector2 calc_uv(Vector3 v, CalcContext ctx)
		{
			var sprSize = ctx.sprSize;
			var outer = ctx.sprOuter;
			var padding = ctx.sprPadding;
			var sprWidth = sprSize.x -  padding.x - padding.z;
			var sprHeight = sprSize.y -  padding.y - padding.w;
			var sprSizeHalf = new Vector3(sprWidth*0.5f, sprHeight*0.5f, 0);
			var offset = (Vector3)_offset;
			var center = (Vector3)ctx.rect.center;

			v = rotate(v - center, Vector3.zero, -_cameraRot) + sprSizeHalf;
			v += offset;

			var percent = v;
			return new Vector2
			(
				Mathf.Lerp(outer.x, outer.z, percent.x/sprWidth), 
				Mathf.Lerp(outer.y, outer.w, percent.y/sprHeight)
			);	
		}

		/// <summary>
		/// Clips the rotated quad by the rect with PolygenUtils.Overlap and appends the result to
		/// _contours; the pooled lists are released by their using declarations when the method
		/// ends.
		/// </summary>
		void calc_coutours(Vector3[] verts, ref CalcContext ctx)
		{
			using var clv = new RecycleListVO<Vector2>();
			using var cnv = new RecycleListVO<Vector2>();
			using var rstv = new RecycleListVO<Vector2>();
			var csubject = clv.list;
			var cclip = cnv.list;
			foreach (var v in verts)
			{
				csubject.Add(v);
			}
			var rect = ctx.rect;
			var min = rect.min;
			var max = rect.max;
			cclip.Add(new Vector2(min.x, min.y));
			cclip.Add(new Vector2(min.x, max.y));
			cclip.Add(new Vector2(max.x, max.y));
			cclip.Add(new Vector2(max.x, min.y));

			var result = rstv.list;
			pure.utils.polygen.PolygenUtils.Overlap(csubject, cclip, result);
			foreach (var vv in result)
			{
				_contours.Add(vv);
			}
		}

		/// <summary>
		/// Returns true at the first x or y outside the widened rect; z is not checked.
		/// </summary>
		static bool need_cut(IEnumerable<Vector3> verts, ref CalcContext ctx)
		{
			var rect = ctx.rect;
			var min = rect.min;
			var max = rect.max;
			var moveDir = Vector2.one * 0.001f;
			min = min - moveDir;
			max = max + moveDir;
			foreach (var v in verts)
			{
				for (var i = 0; i < 2; i++)
				{
					if (v[i] < min[i] || v[i] > max[i])
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sprite and rect data read once per OnPopulateMesh and passed by reference to the mesh
		/// helpers.
		/// </summary>
		struct CalcContext
		{
			public Vector2 sprSize;
			public Vector4 sprOuter;
			public Vector4 sprPadding;
			public Rect rect;
		}
		/// <summary>
		/// Corners go bottom-left, top-left, top-right, bottom-right, matching the UV order in
		/// OnPopulateMesh, and each is turned by _cameraRot about the rect centre.
		/// </summary>
		void calc_rotated_verts(IList<Vector3> verts, ref CalcContext ctx)
		{
			var sprSize = ctx.sprSize;
			var padding = ctx.sprPadding;
			var sprWidth = sprSize.x - padding.x - padding.z;
			var sprHeight = sprSize.y - padding.y - padding.w;
			var outer = new Vector4(0, 0, 0 + sprWidth, 0 + sprHeight);

			verts[0] = new Vector3(outer.x, outer.y);
			verts[1] = new Vector3(outer.x, outer.w);
			verts[2] = new Vector3(outer.z, outer.w);
			verts[3] = new Vector3(outer.z, outer.y);
			var sprSizeHalf = new Vector3(sprWidth*0.5f, sprHeight*0.5f, 0);
			var offset = (Vector3)_offset;
			var center = (Vector3) ctx.rect.center;
			for (var i = 0; i < 4; i++)
			{
				verts[i] = rotate(verts[i] - offset - sprSizeHalf, Vector3.zero, _cameraRot) + center;
			}
		}

		/// <summary>
		/// Rotates v about c keeping z; e.g. (1,0) about the origin at 90 degrees becomes (0,-1).
		/// </summary>
		static Vector3 rotate(Vector3 v, Vector3 c, float degree)
		{
			v = v - c;
			var rad = degree * Mathf.Deg2Rad;
			var sinT = Mathf.Sin(rad);
			var cosT = Mathf.Cos(rad);
			v = new Vector3(v.x * cosT + v.y * sinT, v.x*(-sinT) + v.y * cosT, v.z);
			return v + c;
		}

		static Vector2 rotate(Vector2 v, Vector2 c, float degree)
		{
			v = v - c;
			var rad = degree * Mathf.Deg2Rad;
			var sinT = Mathf.Sin(rad);
			var cosT = Mathf.Cos(rad);
			v = new Vector2(v.x * cosT + v.y * sinT, v.x*(-sinT) + v.y * cosT);
			return v + c;
		}

		/// <summary>
		/// Only x and y of the outline are used; an empty outline yields false.
		/// </summary>
		static bool inside(Vector2 p, IList<Vector3> coutours)
		{
			var cn = 0;    //  the crossing number counter
			var count = coutours.Count;
			for (var i = 0; i < count; i++)   
			{ 
				var vt = (Vector2) coutours[i];
				var vtNext = (Vector2) coutours[(i + 1) % count];
				//  an upward crossing: V[i].y <= P.y and V[i+1].y > P.y
				//  or a downward crossing: V[i].y > P.y and V[i+1].y <= P.y
				if ((vt.y <= p.y && vtNext.y > p.y) || (vt.y > p.y && vtNext.y <= p.y))
				{
					//  compute  the actual edge-ray intersect x-coordinate
					var vt5 = vt.x + (p.y - vt.y)/(vtNext.y - vt.y) * (vtNext.x - vt.x);
					if (p.x < vt5) 
						++cn;
				}
			}
			//  0 if even (out), and 1 if odd (in)
			return (cn & 0x1) == 1;
		}

		/// <summary>
		/// A hit counts only inside the drawn outline, so corners of the rect left uncovered by the
		/// rotated or clipped mesh take no clicks.
		/// </summary>
		public override bool IsRaycastLocationValid(Vector2 screen, Camera cam)
		{
			if (!activeSprite)
				return false;

			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screen, cam, out Vector2 p))
				return false;

			return inside(p, _contours);
		}		

		bool IImage.enabled
		{
			get => enabled;
			set => enabled = value;
		}

	}
}
