/*
 * Holds a reference to an ImageMesh_Dll asset, set in the inspector or through the mesh property.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;

namespace game.ui
{
	public abstract class ImageMeshFilter_Dll : MonoBehaviour
	{
		[SerializeField]
		private ImageMesh_Dll _mesh;

		public ImageMesh_Dll mesh
		{
			get { return _mesh; }
			set { _mesh = value; }
		}
	}
}
