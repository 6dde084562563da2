/*
 * Serialises a NavGeometry into the byte layout NavMeshDecoder reads. Encode wraps the header tag
 * and compress flag around a payload built by make_buffer. That payload holds version, layer and
 * pmode, followed by one child block per section. Vertex and triangle encoding renumber the mesh's
 * ids to their list positions, and edges are collected while vertices are written. Later sections
 * write those ids, so the section order is required.
 */
using pure.refactor.serialize;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using pure.scene.nav.edit;

namespace pure.scene.nav.serialize
{
    public class NavMeshEncoder
    {
        /// <summary>
        /// Optional; when set and it produces bytes, they become the last block.
        /// </summary>
        public HeightMapGenerator heightMap;
        public bool compress;

        public NavMeshEncoder(NavGeometry mesh, int pmode)
        {
            _mesh = mesh;
            _edges = new List<NavEdge>();
            _ba = new ByteWriter();
            _pmode = pmode;
        }

        /// <summary>
        /// Requesting compression throws after the payload is built, so only compress false gives
        /// output.
        /// </summary>
        public byte[] Encode()
        {
            var result = new ByteWriter();
            result.WriteUint(0xAB6886BAu);
            result.WriteBool(compress);
            var buf = make_buffer();
            if (compress)
            {
                throw new Exception("compress not support yet");
            }
            result.WriteBytes(buf, 0, -1);

            result.position = 0;
            return result.ToBuffer();
        }

        private byte[] make_buffer()
        {
            // VERSION is 2, so the decoder reads layer and pmode.
            _ba.WriteInt(VERSION);
            _ba.WriteShort(_mesh.layer);
            _ba.WriteInt(_pmode);
            // Sort runs before ids are assigned, so ids follow the sorted order.
            _mesh.Sort();
            encode_vertex();
            encode_triangles();
            encode_edge();
            encode_jump();
            encode_obstacles();
            encode_aabb();
            encode_height_map();
            _ba.position = 0;
            return _ba.ToBuffer();
        }

        /// <summary>
        /// Sets each vertex id to its index and gathers edges from its links. Ids are later written
        /// as shorts, so indices above 32767 do not fit.
        /// </summary>
        void encode_vertex()
        {
            var ba = new ByteWriter();
            ba.WriteInt(_mesh.numVertics);
            int count = _mesh.numVertics;
            for (int i = 0; i < count; ++i)
            {
                NavVertex vertex = _mesh.GetVertexAt(i);
                vertex.id = i;
                ba.WriteFloat(vertex.x);
                ba.WriteFloat(vertex.y);
                ba.WriteFloat(vertex.z);
                add_edge(vertex);
            }
            _ba.WriteChild(ba);
        }

        /// <summary>
        /// Collects edges in order of first sighting while walking vertices by id. Each edge
        /// appears once even though both endpoints list it. Contains is a linear scan.
        /// </summary>
        void add_edge(NavVertex v)
        {
            for (int i = 0, count = v.numEdges; i < count; ++i)
            {
                var edge = v.GetEdgeAt(i);
                if (!_edges.Contains(edge))
                {
                    _edges.Add(edge);
                }
            }
        }

        void encode_triangles()
        {
            var ba = new ByteWriter();
            int count = _mesh.numTriangles;
            ba.WriteInt(count);
            for (int i = 0; i < count; i++)
            {
                var triangle = _mesh.GetTriangleAt(i);
                // Triangle ids must be set here, before encode_edge writes them.
                triangle.id = i;
                ba.WriteShort((short)triangle.vertexA.id);
                ba.WriteShort((short)triangle.vertexB.id);
                ba.WriteShort((short)triangle.vertexC.id);
                ba.WriteByte(triangle.terrainMode);
                ba.WriteByte(triangle.layerIndex);
            }
            _ba.WriteChild(ba);
        }

        void encode_edge()
        {
            ByteWriter ba = new ByteWriter();
            int count = _edges.Count;
            ba.WriteInt(count);
            for (int i = 0; i < count; i++)
            {
                var edge = _edges[i];
                ba.WriteShort((short)edge.start.id);
                ba.WriteShort((short)edge.end.id);
                // -1 stands for an empty side.
                ba.WriteShort((short)(edge.leftTri != null ? edge.leftTri.id : -1));
                ba.WriteShort((short)(edge.rightTri != null ? edge.rightTri.id : -1));
            }
            _ba.WriteChild(ba);
        }

        void encode_jump()
        {
            var ba = new ByteWriter();
            var jm = _mesh.jumpManager;
            // pathId is rewritten to each path's index, so stored ids are always 0 to n-1.
            ba.WriteInt(jm.numPathes);
            for (int i = 0; i < jm.numPathes; i++)
            {
                var p = jm.GetPathAt(i);
                p.pathId = (short)i;
                encode_path(p, ba);
            }
            _ba.WriteChild(ba);
        }

        /// <summary>
        /// Each path gets its own child block, so the reader knows where its node list ends; field
        /// order must match decode_path.
        /// </summary>
        static void encode_path(NavJump p, ByteWriter to)
        {
            ByteWriter b = new ByteWriter();

            void write_anim(JumpAnim a)
            {
                b.WriteInt(a.set);
                b.WriteInt(a.anim);
                b.WriteFloat(a.duration);
                b.WriteBool(a.move);
            }

            void write_set(JumpSet o)
            {
                b.WriteBool(o.block);
                write_anim(o.preset);
                write_anim(o.anim);
                write_anim(o.land);
            }

            b.WriteShort(p.pathId);
            b.WriteFloat(p.radius);
            b.WriteShort(p.type);
            b.WriteShort((short)p.direction);
            // Layers are always written; the decoder reads them for version 1 and above.
            b.WriteShort(p.srcLayer);
            b.WriteShort(p.dstLayer);
            int count = p.numNodes;
            for (int i = 0; i < count; i++)
            {
                var n = p.GetNodeAt(i);
                b.WriteFloat(n.x);
                b.WriteFloat(n.y);
                b.WriteFloat(n.z);
                write_set(n.forward);
                write_set(n.backward);
            }
            to.WriteChild(b);
        }

        void encode_obstacles()
        {
            var obs = _mesh.obstacles;
            var bw = new ByteWriter();
            bw.WriteShort((short)(obs.Count));
            for (var i = 0; i < obs.Count; ++i)
            {
                encode_obstacle(obs[i], bw);
            }

            _ba.WriteChild(bw);
        }

        /// <summary>
        /// Writes an obstacle as a count followed by vertex ids, which encode_vertex set earlier.
        /// </summary>
        static void encode_obstacle(IList<NavVertex> obstacles, ByteWriter to)
        {
            var b = new ByteWriter();
            b.WriteShort((short)(obstacles.Count));
            for (var i = 0; i < obstacles.Count; ++i)
            {
                b.WriteShort((short)obstacles[i].id);
            }
            to.WriteChild(b);
        }

        /// <summary>
        /// Per-axis min and max of all vertex coordinates, written as min x, y, z and then max x,
        /// y, z. With no vertices, min stays float.MaxValue and max stays float.MinValue.
        /// </summary>
        void encode_aabb()
        {
            ByteWriter ba = new ByteWriter();
            Vector3 min = Vector3.one * float.MaxValue;
            Vector3 max = Vector3.one * float.MinValue;
            foreach (var vt in _mesh.GetVertics())
            {
                Vector3 pos = vt.ToVec();
                for (int i = 0; i < 3; i++)
                {
                    min[i] = Mathf.Min(min[i], pos[i]);
                    max[i] = Mathf.Max(max[i], pos[i]);
                }
            }
            for (int i = 0; i < 3; ++i)
            {
                ba.WriteFloat(min[i]);
            }


            for (int i = 0; i < 3; i++)
            {
                ba.WriteFloat(max[i]);
            }
            _ba.WriteChild(ba);
        }

        void encode_height_map()
        {
            if (heightMap != null)
            {
                var bytes = heightMap.Generator();
                if (bytes != null)
                {
                    _ba.WriteChild(bytes);
                }
            }
        }

        NavGeometry _mesh;
        List<NavEdge> _edges;
        ByteWriter _ba;

        /// <summary>
        /// Format version written into every payload.
        /// </summary>
        const int VERSION = 2;

        /// <summary>
        /// Written after the layer and read back by the decoder into the mesh's pmode.
        /// </summary>
        readonly int _pmode;
    }
}
