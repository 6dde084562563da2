using UnityEngine;

namespace pure.utils.mesh.shatter
{
	public interface IHull
	{
		bool IsEmpty { get; }

		Mesh GetMesh();

		/// <summary>
		/// Splits the shape across the plane defined by the point (in local space) and normalVec (in local space).
		/// Creates the resultA and resultB IHulls.
		/// </summary>
		void Split( Vector3 localPointOnPlane, Vector3 localPlaneNormal, bool fillCut, UVMapper uvMapper,
			out IHull resultA, out IHull resultB );
	}
}
