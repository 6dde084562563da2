/*
 * Rebuilds a NavGeometry from bytes. Decode resets the mesh and checks the header, then reads
 * nested child blocks in fixed order: vertices, triangles, edges, jump paths and obstacles. Each
 * block resolves its indices against the items read before it, so the order cannot change. The
 * jump and obstacle blocks are skipped when no bytes remain. The header version decides whether
 * layer fields are present.
 */
using pure.refactor.serialize;
using System;
using UnityEngine;
using pure.scene.nav.edit;
using pure.physic;


namespace pure.scene.nav.serialize
{
    public class NavMeshDecoder
    {
        public NavMeshDecoder(NavGeometry manager, byte[] bytes)
        {
            _mesh = manager;
            _ba = new ByteReader(bytes);
        }

        public void Decode()
        {
            _mesh.Reset();
            _ba.Reset();
            var magic = _ba.ReadUint();
            // Header tag written by NavMeshEncoder; any other value is rejected before data is
            // read.
            if (magic != 0xAB6886BAu)
            {
                throw new Exception(string.Format("magic {0:X} mis-match", magic));
            }
            // Only uncompressed payloads are accepted.
            if (_ba.ReadBool())
            {
                throw new Exception("compress not support yet");
            }
            _version = _ba.ReadInt();
            // Version 0 data carries no layer or pmode.
            if (_version >= 1)
            {
                _mesh.layer = _ba.ReadShort();
                _mesh.pmode = _ba.ReadInt();
            }
            decode_vertex();
            decode_triangle();
            decode_edge();
            decode_jump();
            decode_obstacle();
            _mesh.ValidateTriangles();
            _ba.Dispose();
        }

        void decode_vertex()
        {
            // The leading count is checked only after the block is read to its end. Vertices are
            // appended in file order, so a vertex's index is the id the later blocks refer to.
            // Coordinates are rounded to three decimals, so 2.0004 becomes 2.0.
            using (var bc = _ba.ReadChild())
            {
                var count = bc.ReadInt();
                while (bc.byteAvailable > 0)
                {
                    var vertex = new NavVertex();
                    vertex.x = (float)Math.Round(bc.ReadFloat(), 3);
                    vertex.y = (float)Math.Round(bc.ReadFloat(), 3);
                    vertex.z = (float)Math.Round(bc.ReadFloat(), 3);
                    _mesh.AddVertics(vertex);
                }
                if (count != _mesh.numVertics)
                {
                    throw new Exception("bad vertics number");
                }
            }
        }

        void decode_triangle()
        {
            using (var bc = _ba.ReadChild())
            {
                // Skips the count; the loop runs until the block is exhausted.
                bc.ReadInt();
                while (bc.byteAvailable > 0)
                {
                    var triangle = new NavTriangle();
                    triangle.vertexA = _mesh.GetVertexAt(bc.ReadShort());
                    triangle.vertexB = _mesh.GetVertexAt(bc.ReadShort());
                    triangle.vertexC = _mesh.GetVertexAt(bc.ReadShort());
                    triangle.terrainMode = bc.ReadByte();
                    triangle.layerIndex = bc.ReadByte();
                    // Terrain mode 1 makes a triangle impassable; every other value leaves it
                    // passable.
                    triangle.passable = triangle.terrainMode != 1;
                    _mesh.AddTriangle(triangle);
                }
            }
        }

        void decode_edge()
        {
            // Ids run from 0 in file order, which is the encoder's edge-list order.
            var id = 0;
            using (var bc = _ba.ReadChild())
            {
                bc.ReadInt();
                while (bc.byteAvailable > 0)
                {
                    var edge = new NavEdge();
                    edge.start = _mesh.GetVertexAt(bc.ReadShort());
                    edge.end = _mesh.GetVertexAt(bc.ReadShort());
                    edge.leftTri = _mesh.GetTriangleAt(bc.ReadShort());
                    edge.rightTri = _mesh.GetTriangleAt(bc.ReadShort());
                    // Edges are attached to the mesh through their endpoints' edge lists.
                    edge.start.AddEdge(edge);
                    edge.end.AddEdge(edge);
                    edge.id = id++;
                }
            }
        }

        void decode_jump()
        {
            // Optional block: nothing is read when no bytes remain.
            if (_ba.byteAvailable <= 0)
            {
                return;
            }
            var bs = _ba.ReadChild();
            bs.ReadInt();
            while (bs.byteAvailable > 0)
            {
                // Each path sits in its own child block, so decode_path can read nodes until that
                // block ends.
                using (var bc = bs.ReadChild())
                {
                    decode_path(bc);
                }
            }
        }

        void decode_path(IByteReader b)
        {
            // Field order must match write_anim in NavMeshEncoder.
            void read_anim(JumpAnim o)
            {
                o.set = b.ReadInt();
                o.anim = b.ReadInt();
                o.duration = b.ReadFloat();
                o.move = b.ReadBool();
            }

            void read_set(JumpSet o)
            {
                o.block = b.ReadBool();
                read_anim(o.preset);
                read_anim(o.anim);
                read_anim(o.land);
            }

            NavJump path = new NavJump();
            path.pathId = b.ReadShort();
            path.radius = b.ReadFloat();
            path.type = b.ReadShort();
            path.direction = (NavDirection)b.ReadShort();

            // The layer pair exists only from version 1 on.
            if (_version >= 1)
            {
                path.srcLayer = b.ReadShort();
                path.dstLayer = b.ReadShort();
            }
            while (b.byteAvailable > 0)
            {
                var node = new JumpPoint();
                node.x = b.ReadFloat();
                node.y = b.ReadFloat();
                node.z = b.ReadFloat();
                read_set(node.forward);
                read_set(node.backward);
                path.AddNode(node);
            }
            _mesh.jumpManager.AddJump(path);
        }

        void decode_obstacle()
        {
            if (_ba.byteAvailable <= 0)
            {
                return;
            }
            using (var br = _ba.ReadChild())
            {
                var obs = _mesh.obstacles;
                obs.Clear();
                // Short count of obstacles, each stored in its own child block.
                var n = br.ReadShort();
                for (var i = 0; i < n; ++i)
                {
                    var ob = read_obstacle(br, _mesh);
                    if (ob != null)
                        obs.Add(ob);
                }
            }
        }

        /// <summary>
        /// Reads one obstacle as vertex indices; if any index resolves to null, the whole obstacle
        /// is dropped.
        /// </summary>
        static NavVertex[] read_obstacle(IByteReader ba, NavGeometry geom)
        {
            using (var br = ba.ReadChild())
            {
                var n = br.ReadShort();
                var vs = new NavVertex[n];
                for (var i = 0; i < n; ++i)
                {
                    var j = br.ReadShort();
                    vs[i] = geom.GetVertexAt(j);
                    if (vs[i] == null)
                    {
                        return null;
                    }
                }
                return vs;
            }
        }

        NavGeometry _mesh;
        ByteReader _ba;
        int _version;
    }
}
