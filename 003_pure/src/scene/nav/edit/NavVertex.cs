/*
 * Mesh vertex holding a 3D position and the list of edges that meet at it, with AddEdge keeping
 * that list free of duplicates. numEdges mirrors the list's count and changes only through the
 * add, remove and clear methods. Enumeration walks the live list, so adding or removing edges
 * during a foreach throws.
 */
using System.Collections;
using System.Collections.Generic;
using pure.utils.polygen;
using UnityEngine;

namespace pure.scene.nav.edit
{
    public class NavVertex:IVertex,IEnumerable<NavEdge>
    {
        public int id;
        public float x;
        public float y;
        public float z;
        public int numEdges { get; private set; }

        public NavVertex()
        {
        }

        public NavVertex(Vector3 a)
        {
            x = a.x;
            y = a.y;
            z = a.z;
            // Only this constructor sets id to -1; the other constructors leave it at 0.
            id = -1;
        }

        public NavVertex(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public void AddEdge(NavEdge e)
        {
            if (!_edgeList.Contains(e))
            {
                _edgeList.Add(e);
                numEdges++;
            }
        }

        public void RemoveEdge(NavEdge e)
        {
            if (_edgeList.Contains(e))
            {
                _edgeList.Remove(e);
                numEdges--;
            }
        }

        /// <summary>
        /// No range check is done; indexes outside 0 to numEdges - 1 throw.
        /// </summary>
        public NavEdge GetEdgeAt(int edgeIndex)
        {
            return _edgeList[edgeIndex];
        }

        /// <summary>
        /// Horizontal distance in XZ, ignoring y.
        /// </summary>
        public float DistanceTo2F(NavVertex vertex)
        {
            return Mathf.Sqrt((vertex.x - x) * (vertex.x - x) + (vertex.z - z) * (vertex.z - z));
        }

        public bool Contains(NavEdge e)
        {
            return _edgeList.Contains(e);
        }

        public void RemoveAllEdges()
        {
            _edgeList.Clear();
            numEdges = 0;
        }
        /// <summary>
        /// Copies position and id only; the clone starts with no edges.
        /// </summary>
        public NavVertex Clone()
        {
            NavVertex v = new NavVertex();
            CopyTo(v);
            return v;
        }

        public void CopyTo(NavVertex vertex)
        {
            vertex.x = x;
            vertex.y = y;
            vertex.z = z;
            vertex.id = id;
        }

        public void FromVector(Vector3 v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }

        public Vector3 ToVec()
        {
            return new Vector3(x, y, z);
        }

        public Vector2 ToVec2()
        {
            return new Vector2(x, z);
        }

        public IEnumerator<NavEdge> GetEnumerator()
        {
            return _edgeList.GetEnumerator();
        }

        public override string ToString()
        {
            return $"{this.id}[{this.x}:{this.y}:{this.z}]";
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private List<NavEdge> _edgeList = new List<NavEdge>();

        public void Set(float nx, float ny, float nz)
        {
            this.x = nx;
            this.y = ny;
            this.z = nz;
        }

        public void Set(Vector3 position)
        {
            Set(position.x, position.y, position.z);
        }
    }
}
