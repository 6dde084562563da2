/*
 * Asset that holds a sprite plus raw mesh arrays, with a Mesh built lazily from them and destroyed
 * together with the asset.
 */
namespace pure.ui
{
    using UnityEngine;

    public abstract class ImageMesh_Dll : ScriptableObject
    {
        public Sprite sprite;
        
        public int[] indices = new int[0];
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uvs = new Vector2[0];
        
        private Mesh _mesh;
        public Mesh mesh
        {
            get
            {
                // The mesh is built only once, so later edits to the arrays don't reach an
                // existing mesh. Unity's null check also treats a destroyed mesh as missing and
                // rebuilds it.
                if (!_mesh)
                {
                    _mesh = new Mesh
                    {
                        name = "__ImageMesh_" + name + "__",
                        vertices = vertices,
                        uv = uvs,
                        triangles = indices
                    };
                }
                return _mesh;
            }
        }
        protected void OnDestroy()
        {
            if (_mesh)
            {
                Object.Destroy(_mesh);
                _mesh = null;
            }
        }
    }
}
