/*
 * Fill returns three new int arrays through out parameters: edges, triangles and triangle edges.
 */
namespace pure.utils.mesh.shatter
{
	public interface ITriangulator
	{
		void Fill( out int[] newEdges, out int[] newTriangles, out int[] newTriangleEdges );
	}
}
