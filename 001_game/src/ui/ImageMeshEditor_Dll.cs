/*
 * Replaces an Image's generated mesh with a custom mesh asset. On enable it copies the asset's
 * sprite into the Image. ModifyMesh rebuilds the vertex stream from the asset's vertices, uvs and
 * indices, tinting each vertex with the Image's color.
 */
using System.Collections.Generic;
using pure.ui;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    public abstract class ImageMeshEditor_Dll : BaseMeshEffect
    {
        public ImageMesh_Dll mesh;
        private Image _image;
        private RectTransform _rectTransform;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Requires an Image on the same object. The asset's sprite overwrites the Image's
            // sprite on each enable.
            if(!_image)
                _image = GetComponent<Image>();
            if(mesh)
            {
                _image.sprite = mesh.sprite;
            }
            if(!_rectTransform)
                _rectTransform = GetComponent<RectTransform>();
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            // With no asset or no indices, the Image's own mesh is left untouched.
            if (mesh && mesh.indices.Length != 0)
            {
                vh.Clear();

                var vertexs = new List<UIVertex>();

                var vVerts = mesh.vertices;
                var color = _image.color;

                // uvs must have at least as many entries as vertices, and each index must name an
                // existing vertex.
                for (int i = 0; i < vVerts.Length; i++)
                {
                    var vt = new UIVertex
                             {
                                 color = color,
                                 position = vVerts[i],
                                 uv0 = mesh.uvs[i],
                             };
                    vertexs.Add(vt);
                }

                var indices = new List<int>(mesh.indices);

                vh.AddUIVertexStream(vertexs, indices);
            }
        }
    }
}
