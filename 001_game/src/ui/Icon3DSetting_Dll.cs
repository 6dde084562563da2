/*
 * Holds per-prefab setup for a 3D icon: which node to rotate, whether it may rotate, and a
 * bounding box that Icon3D_Dll uses for auto sizing.
 */
using UnityEngine;
using pure.refactor;

namespace game.ui
{
	public abstract class Icon3DSetting_Dll : MonoBehaviour
	{
		public GameObject axis;
		public MeshFilter box;

		[Label("是否可旋转")]
		public bool rotable = true;

		public Bounds bounds { get; private set; }

		protected void OnEnable()
		{
			calc_bounds();
		}

		/// <summary>
		/// Scales the box mesh's bounds axis by axis by the box's local scale. Mesh bounds
		/// (-1,0,-1)-(1,2,1) with scale (2,1,1) give (-2,0,-1)-(2,2,1). Without a box or mesh,
		/// bounds keeps its previous value.
		/// </summary>
		private void calc_bounds()
		{
			if (!box)
				return;

			var mesh = box.sharedMesh;
			if (!mesh)
				return;

			//按节点缩放修正包围盒
			var b = mesh.bounds;
			var scl = box.transform.localScale;
			var min = b.min;
			var max = b.max;
			for (int i = 0; i < 3; i++)
			{
				min[i] *= scl[i];
				max[i] *= scl[i];
			}
			b.max = max;
			b.min = min;
			bounds = b;
		}
	}
}
