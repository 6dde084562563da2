/*
 * Samples a mesh collider on a regular grid and packs the result into a byte-per-cell height map.
 * Generator casts a ray straight down over each cell and then fills missed cells from their
 * neighbours. make_byte scales each height against maxHeight into one byte. The output is a header
 * of two shorts (width, depth) and two floats (maxHeight, sample), followed by one byte per cell
 * in row-major order.
 */
using pure.refactor.serialize;
using UnityEngine;

namespace pure.scene.nav.serialize
{
    public class HeightMapGenerator
    {
        public MeshCollider source;
        public Vector2Int mapSize;
        /// <summary>
        /// World distance between neighbouring samples, on both x and z.
        /// </summary>
        public float sample;
        public float maxHeight;

        private HightElement[] _elements;
        private ByteWriter _ba;
        /// <summary>
        /// Height 0 maps to 0 and maxHeight maps to 255, and the cast truncates: with maxHeight 10,
        /// a height of 5 gives 127.5 and is stored as 127. Cells that stayed unresolved keep height
        /// 0.
        /// </summary>
        private byte[] make_byte()
        {
            var result = new byte[_elements.Length];
            for (var i = 0; i < _elements.Length; i++)
            {
                var b = (byte)((_elements[i].height / maxHeight)*255);
                result[i] = b;
            }

            return result;
        }
        public ByteWriter Generator()
        {
            // Without a collider nothing is generated, and the caller gets null instead of a
            // writer.
            if (source == null)
            {
                return null;
            }

            generate_elements();

            _ba = new ByteWriter();
            _ba.WriteShort((short)mapSize.x);
            _ba.WriteShort((short)mapSize.y);
            _ba.WriteFloat(maxHeight);
            _ba.WriteFloat(sample);
            var bytes = make_byte();
            _ba.WriteBytes(bytes,0);
            return _ba;
        }

        /// <summary>
        /// 射线检测
        /// </summary>
        private bool raycast(Vector3 origin,out Vector3 p)
        {
            var ray = new Ray();
            ray = new Ray(origin, Vector3.down);
            var meshCollider = source.GetComponent<MeshCollider>();
            var hit = new RaycastHit();
            // The ray starts at y 100 and is 1000 long, so it only finds surfaces between y 100
            // and y -900.
            if (!meshCollider.Raycast(ray, out hit, 1000)) 
            {
                p = origin;
                return false;
            }

            p = hit.point;
            return true;
        }
        
        private struct HightElement
        {
            public bool ok;
            public float height;
            public int c;
            public int r;
        }

        /// <summary>
        /// Copies the height of the first resolved cell among the eight surrounding ones. A cell
        /// with no resolved neighbour stays unresolved.
        /// </summary>
        private void fix_bad_element(ref HightElement e)
        {
            if (e.ok)
            {
                return;
            }

            for (var i = -1; i <= 1; i++)
            {
                for (var j = -1; j <= 1; j++)
                {
                    if (i == 0 && j == 0)
                    {
                        continue;
                    }

                    var r = e.r + i;
                    var c = e.c + j;

                    if (c < 0 || c >= mapSize.x || r< 0 || r>= mapSize.y)
                    {
                        continue;
                    }

                    var id = c + r * mapSize.x;
                    if (_elements[id].ok)
                    {
                        e.ok = true;
                        e.height = _elements[id].height;
                        return;
                    }
                }
            }
            
        }
        
        private void generate_elements()
        {
            _elements = new HightElement[mapSize.x * mapSize.y];
            var origin = new Vector3();
            for (var i = 0; i < mapSize.y; i++)
            {
                for (var j = 0; j < mapSize.x; j++)
                {
                    var id = j + i*mapSize.x;
                    var e = new HightElement() { r = i, c = j };
                    // Row i runs along z and column j runs along x. With mapSize.x 4, the cell at
                    // row 2, column 1 has id 9 and is sampled from (sample, 100, 2*sample).
                    origin = new Vector3(sample * j, 100, sample * i);
                    Vector3 point;
                    if (!raycast(origin,out point))
                    {
                        e.ok = false;
                    }
                    else
                    {
                        e.ok = true;
                        e.height = point.y;
                    }

                    _elements[id] = e;
                }
            }

            // Fixing works in index order on the array itself, so a cell filled here can in turn
            // fill a later unresolved neighbour.
            for (var i = 0; i < _elements.Length; i++)
            {
                fix_bad_element(ref _elements[i]);
            }
        }
        
    }
}
