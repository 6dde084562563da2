/*
 * Reads x, y, width, height and size attributes out of a tag string and uses them to place a
 * rectangle over a quad in a UI mesh. Read records in the valid flags which values parsed.
 * ReadQuad measures the rect from the quad's four vertices and checks only the X and Y flags when
 * offsetting it.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using UnityEngine;

namespace game.ui
{
	public struct HtmlPosition
	{
		[Flags]
		public enum ValueValid
		{
			Xok = 1,
			Yok = 2,
			Wok = 4,
			Hok = 8,
			SizeOk = 16,
		}

		/// <summary>
		/// x and y may be negative, while width, height and size take only non-negative numbers.
		/// Parsing uses the invariant culture, so "0.5" reads the same under any locale.
		/// </summary>
		static readonly Regex reg_x = new Regex(@"x=(-?\d*\.?\d+%?)");
		static readonly Regex reg_y = new Regex(@"y=(-?\d*\.?\d+%?)");
		static readonly Regex reg_w = new Regex(@"width=(\d*\.?\d+%?)");
		static readonly Regex reg_h = new Regex(@"height=(\d*\.?\d+%?)");
		static readonly Regex reg_s = new Regex(@"size=(\d*\.?\d+%?)");

		public float x;
		public float y;
		public float w;
		public float h;
		public float size;
		public ValueValid valid;

		static bool read_float(string str,Regex reg, out float v)
		{
			v = 0;
			var m = reg.Match(str);
			return m.Success && float.TryParse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
		}

		/// <summary>
		/// An absent attribute keeps its field at 0 and leaves its flag unset.
		/// </summary>
		public static HtmlPosition Read(string str)
		{
			HtmlPosition hp = new HtmlPosition();
			if (read_float(str, reg_x, out hp.x))
				hp.valid |= ValueValid.Xok;
			if (read_float(str, reg_y, out hp.y))
				hp.valid |= ValueValid.Yok;
			if (read_float(str, reg_w, out hp.w))
				hp.valid |= ValueValid.Wok;
			if (read_float(str, reg_h, out hp.h))
				hp.valid |= ValueValid.Hok;
			if (read_float(str, reg_s, out hp.size))
				hp.valid |= ValueValid.SizeOk;

			return hp;
		}

		/// <summary>
		/// 读取quad
		/// </summary>
		public static bool ReadQuad(int pos,HtmlPosition hpos,VertexHelper vbo,out UnityEngine.Rect rect)
		{
			rect = new UnityEngine.Rect();

			// Quad pos owns vertices pos*4 to pos*4+3, so all four must exist.
			if(pos*4+3 >= vbo.currentVertCount)
				return false;

			UIVertex vertex = new UIVertex();
			var index = pos*4;
			vbo.PopulateUIVertex(ref vertex, index);

			var min = UnityEngine.Vector2.one * float.MaxValue;
			var max = UnityEngine.Vector2.one * float.MinValue;

			//计算区域
			for (int i = 0; i < 4; i++)
			{
				UIVertex vTemp = new UIVertex();
				// Each corner is read into vTemp before being overwritten with the first vertex's
				// data with uv0 zeroed. This collapses the quad to one point, while the rect still
				// spans the original corners.
				vbo.PopulateUIVertex(ref vTemp, index + i);
				vertex.uv0 = new UnityEngine.Vector2();  
				vbo.SetUIVertex(vertex,index+i);

				//漏出一点的原因是想有边框效果
				var vec = vTemp.position;
				// Every corner drops by 4, so the rect keeps its size and sits 4 units lower.
				vec.y = vec.y - 4;
				for (int k = 0; k < 2; k++)
				{
					//范围外扩
					min[k] =UnityEngine.Mathf.Min(vec[k], min[k]);
					max[k] = UnityEngine.Mathf.Max(vec[k], max[k]);
				}
			}

			rect = new UnityEngine.Rect(min, max - min);

			// Offsets are fractions of the rect size: x=0.5 on a rect 20 wide moves it 10 to the
			// right.
			if ((hpos.valid & ValueValid.Xok) != 0)
				rect.x += rect.width * hpos.x;
			if ((hpos.valid & ValueValid.Yok) != 0)
				rect.y += rect.height * hpos.y;

			return true;
		}
	}
}
