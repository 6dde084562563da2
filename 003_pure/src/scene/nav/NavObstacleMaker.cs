/*
 * Extracts obstacle outlines from a navigation mesh, and geometry must be set before Execute is
 * called. collect_edges takes the start vertex of every distinct edge whose left side is
 * impassable and whose right side is passable, sorted by id, as seeds. Execute traces a contour
 * from each seed that is not already on an earlier contour. It then removes contours that appear
 * inside another one as a circular run. Finally it logs contours whose head sits past index 2 of
 * another.
 */
using System.Collections.Generic;
using pure.scene.nav.edit;
using UnityEngine;

namespace pure.scene.nav
{
	public class NavObstacleMaker
	{
		public readonly List<NavVertex[]> obstacles = new List<NavVertex[]>();
		private readonly List<NavVertex> _tests = new List<NavVertex>();
		private readonly HashSet<NavVertex> _coutourClosed = new HashSet<NavVertex>();
		public NavGeometry geometry;
		public string scene;

		public void Execute()
		{
			collect_edges();

			for (var i = 0; i < _tests.Count; i++)
			{
				var head = _tests[i];
				// Seeds already lying on a traced contour are skipped so each loop is traced once;
				// the id sort keeps the result order deterministic.
				if (!_coutourClosed.Contains(head))
				{
					var unit = new NavObstacleMakerUnit
					{
						head = head,
						scene = scene
					};
					unit.Make();
					if (unit.coutours.Length != 0)
					{
						foreach (var c in unit.coutours)
						{
							_coutourClosed.Add(c);
						}
						obstacles.Add(unit.coutours);
					}
				}
			}

			// clear contain
			var removes = new HashSet<NavVertex[]>();
			// Pairs where either contour is already marked for removal are skipped. As a result,
			// two arrays with identical contents remove only one of each other.
			foreach (var lista in obstacles)
			{
				foreach (var listb in obstacles)
				{
					if (lista == listb ||
					    (removes.Contains(lista) || removes.Contains(listb)))
					{
						continue;
					}

					if (contains(lista, listb) && !removes.Contains(listb))
					{
						removes.Add(listb);
					}
				}
			}
			foreach (var remove in removes)
			{
				obstacles.Remove(remove);
			}

			foreach (var list in obstacles)
			{
				foreach (var remove in obstacles)
				{
					// Diagnostic logging only; obstacles is not changed here.
					if (list != remove && System.Array.IndexOf(list, remove[0]) > 2)
					{
						Debug.Log($"{scene} head [{list[0]} override [{remove[0]}]"); 
					}
				}
			}
		}

		/// <summary>
		/// A missing triangle, as at the mesh border, counts as impassable.
		/// </summary>
		private static bool canpass(NavTriangle tri)
		{
			if (tri == null)
			{
				return false;
			}

			return tri.passable;
		}

		private void collect_edges()
		{
			var set = new HashSet<NavEdge>();
			for (var i = 0; i < geometry.numTriangles; i++)
			{
				var tri = geometry.GetTriangleAt(i);
				tri.Validate();
				for (var j = 0; j < 3; j++)
				{
					var edge = tri.edges[j];
					if (!set.Contains(edge))
					{
						set.Add(edge);
						// 这种判断方法只判断一个方向的边缘（左右通过性不同）
						// 另外一个方向的边缘会判断错误的
						if (!canpass(edge.leftTri) && canpass(edge.rightTri))
						{
							// 寻找左侧会障碍的头点->右侧的头顶
							_tests.Add(edge.start);
						}
					}
				}
			}

			_tests.Sort((a, b) => a.id.CompareTo(b.id));
		}

		/// <summary>
		/// Checks whether listb appears in lista read circularly, starting where listb's head
		/// occurs. For example, lista [1,2,3,4] contains [3,4] and also [4,1], because the read
		/// wraps around.
		/// </summary>
		private static bool contains(NavVertex[] lista, NavVertex[] listb)
		{
			if (listb.Length > lista.Length)
			{
				return false;
			}

			var first = listb[0];
			var index = System.Array.IndexOf(lista, first);
			if (index == -1)
			{
				return false;
			}

			var len = System.Math.Min(lista.Length, listb.Length);
			for (int i = 0; i < len; i++)
			{
				var b = listb[i];
				var a = lista[(i + index) % lista.Length];
				if (a != b)
				{
					return false;
				}
			}

			return true;
		}
	}
}
