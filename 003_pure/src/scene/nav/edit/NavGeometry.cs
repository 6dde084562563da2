using System;
using System.Collections.Generic;
using pure.physic;
using UnityEngine;
using pure.scene.nav.solver;
using pure.utils.memory;
using pure.utils.mathTools;

namespace pure.scene.nav.edit
{
	/// <summary>
	/// Class NavGeometry.
	/// </summary>
	public class NavGeometry
	{
		/// <summary>
		/// CONSTANT: Magic Code of File Pure Map
		/// </summary>
		public const uint MAGIC_CODE = 0xab6886ba;
		/// <summary>
		/// The layer
		/// </summary>
		public short layer;
		/// <summary>
		/// The pmode
		/// </summary>
		public int pmode;

		/// <summary>
		/// The _vertices
		/// </summary>
		private List<NavVertex> _vertices = new List<NavVertex>();
		/// <summary>
		/// The _triangles
		/// </summary>
		private List<NavTriangle> _triangles = new List<NavTriangle>();
		/// <summary>
		/// The _contours
		/// </summary>
		private List<NavVertex> _contours;
		/// <summary>
		/// The _invalidate
		/// </summary>
		private bool _invalidate;
		/// <summary>
		/// The _collider
		/// </summary>
		private MeshCollider _collider;
		/// <summary>
		/// The _mesh
		/// </summary>
		[NonSerialized]
		private Mesh _mesh = new Mesh { name = "__NAV_COLLIDE_MESH__" };

		/// <summary>
		/// The obstacles
		/// </summary>
		public List<NavVertex[]> obstacles = new List<NavVertex[]>();

		/// <summary>
		/// Gets the jump manager.
		/// </summary>
		/// <value>The jump manager.</value>
		public NavJumpManager jumpManager { get; }

		/// <summary>
		/// Gets the QTree Manager.
		/// </summary>
		/// <value>The quadtree.</value>
		public NavQTreeNode quadtree { get; private set; }

		/// <summary>
		/// Gets the num vertics.
		/// </summary>
		/// <value>The num vertics.</value>
		public int numVertics { get; private set; }

		/// <summary>
		/// Gets the num triangles.
		/// </summary>
		/// <value>The num triangles.</value>
		public int numTriangles { get { return _triangles.Count; } }

		/// <summary>
		/// Gets the mesh.
		/// </summary>
		/// <value>The mesh.</value>
		public Mesh mesh { get { return _mesh; } }

		/// <summary>
		/// Sets the collider.
		/// </summary>
		/// <value>The collider.</value>
		public MeshCollider collider {
			get {
				return _collider;
			}
			set {
				if (_collider != value) {
					if (_collider) {
						// The old collider lets go of the shared mesh and is disabled so it no
						// longer answers raycasts against this geometry.
						_collider.sharedMesh = null;
						_collider.enabled = false;
					}
					_collider = value;
					if (_collider) {
						// The collider goes on layer 31 because both raycasts in this class use
						// the mask 1 << 31, so they hit only this navigation mesh.
						_collider.gameObject.layer = 31;
						_collider.sharedMesh = _mesh;
						_collider.enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NavGeometry"/> class.
		/// </summary>
		public NavGeometry()
		{
			jumpManager = new NavJumpManager(this);
		}

		/// <summary>
		/// Adds the tri.
		/// </summary>
		/// <param name="tri">The tri.</param>
		public void AddTriangle(NavTriangle tri)
		{
			// Duplicates are ignored, so adding the same triangle twice leaves one entry and one
			// mesh index.
			if (!_triangles.Contains(tri)) {
				_triangles.Add(tri);
			}
		}

		/// <summary>
		/// Gets the tri at.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>NavNode.</returns>
		public NavTriangle GetTriangleAt(int index)
		{
			return (index >= 0 && index < _triangles.Count) ? _triangles[index] : null;
		}

		/// <summary>
		/// Gets the index of the tri.
		/// </summary>
		/// <param name="tri">The tri.</param>
		/// <returns>System.Int32.</returns>
		public int GetTriangleIndex(NavTriangle tri)
		{
			return _triangles.IndexOf(tri);
		}

		/// <summary>
		/// Adds the vertics.
		/// </summary>
		/// <param name="vertex">The vertex.</param>
		public void AddVertics(NavVertex vertex)
		{
			if (!_vertices.Contains(vertex)) {
				_vertices.Add(vertex);
				// Any new vertex marks the geometry dirty; ValidateTriangles, CalcCoutour and
				// Trianglize do nothing until this flag is set.
				_invalidate = true;
				// numVertics is kept in step by hand with _vertices.Count; BuildCollideMesh sizes
				// its vertex array from it.
				numVertics++;
			}
		}

		/// <summary>
		/// Removes the tri.
		/// </summary>
		/// <param name="tri">The tri.</param>
		public void RemoveTriangle(NavTriangle tri)
		{
			_triangles.Remove(tri);
		}

		/// <summary>
		/// Removes the vertex.
		/// </summary>
		/// <param name="vertex">The vertex.</param>
		public void RemoveVertics(NavVertex vertex)
		{
			if (_vertices.Contains(vertex)) {
				_vertices.Remove(vertex);
				_invalidate = true;
				numVertics--;
			}
		}

		/// <summary>
		/// Gets the vertex at.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>NavVertex.</returns>
		public NavVertex GetVertexAt(int index)
		{
			return (index >= 0 && index < _vertices.Count) ? _vertices[index] : null;
		}

		/// <summary>
		/// Sorts this instance.
		/// </summary>
		public void Sort()
		{
			// Ids are set to list positions, so they stay valid only until the next add or remove.
			for (int i = 0; i < _vertices.Count; i++) {
				_vertices[i].id = i;
			}
			for (int i = 0; i < _triangles.Count; i++) {
				_triangles[i].id = i;
			}
		}

		/// <summary>
		/// Gets the index of the vertex.
		/// </summary>
		/// <param name="vertex">The vertex.</param>
		/// <returns>System.Int32.</returns>
		public int GetVertexIndex(NavVertex vertex)
		{
			return _vertices.IndexOf(vertex);
		}

		/// <summary>
		/// Invalidates this instance.
		/// </summary>
		public void Invalidate()
		{
			_invalidate = true;
		}


		/// <summary>
		/// Builds the triangles.
		/// </summary>
		public void ValidateTriangles()
		{
			// Rebuilds only when dirty. It keeps the current triangles and just re-indexes them
			// into a fresh quadtree, unlike Trianglize which replaces them.
			if (!_invalidate) {
				return;
			}
			quadtree = new NavQTreeNode();
			// Ids must match list positions before contours are built, because the contour code
			// works on these vertices.
			for (var p = 0; p < numVertics; p++) {
				_vertices[p].id = p;
			}
			if (_vertices.Count >= 3) {
				var deln = new NavDelaunay();
				deln.CreateContours(_vertices, false);
				quadtree.SetTo(deln.bounds.x, deln.bounds.y, deln.bounds.width, deln.bounds.height);
				// A maximum depth of 6 limits how finely the quadtree splits the mesh bounds.
				quadtree.maxLevel = 6;
				var count = _triangles.Count;
				_contours = deln.contours;
				for (var p = 0; p < count; p++) {
					_triangles[p].id = p;
					_triangles[p].Validate();
					// The old quadtree node is cleared before inserting into the new tree so a
					// triangle never keeps a stale node reference.
					_triangles[p].qNode = null;
					quadtree.Insert(_triangles[p]);
				}

				BuildCollideMesh();
			} else {
				// With fewer than three vertices there is no surface, so the collide mesh is
				// emptied while the triangle list stays as it is.
				_mesh.Clear();
			}
			_invalidate = false;
		}

		/// <summary>
		/// Calcs the coutour.
		/// </summary>
		public void CalcCoutour()
		{
			// Same as ValidateTriangles but leaves the quadtree and collide mesh alone; only
			// contours and triangle ids are refreshed.
			if (!_invalidate) {
				return;
			}
			for (var p = 0; p < numVertics; p++) {
				_vertices[p].id = p;
			}
			if (_vertices.Count >= 3) {
				var deln = new NavDelaunay();
				deln.CreateContours(_vertices, false);
				_contours = deln.contours;
				for (var p = 0; p < _triangles.Count; p++) {
					_triangles[p].id = p;
					_triangles[p].Validate();
					_triangles[p].qNode = null;
				}
			} else {
				_mesh.Clear();
			}
			_invalidate = false;
		}

		/// <summary>
		/// Trianglize this instance.
		/// </summary>
		public void Trianglize()
		{
			if (!_invalidate) {
				return;
			}

			var count = _vertices.Count;
			for (var p = 0; p < count; p++) {
				_vertices[p].id = p;
				// Edges are stripped from every vertex first because the triangulation below
				// rebuilds all connectivity from scratch.
				_vertices[p].RemoveAllEdges();
			}

			quadtree = new NavQTreeNode();
			// Triangulation needs at least three vertices here; fewer fall into the
			// empty branch.
			if (count >= 3) {
				var deln = new NavDelaunay();
				deln.Triangulate(_vertices);
				_contours = deln.contours;

				// New triangles take the passable flag and terrain mode of any old triangle equal
				// to them, so edits survive a retriangulation. This is a nested scan costing new
				// count times old count.
				foreach (var n in deln.triangles) {
					foreach (var p in _triangles) {
						if (n.Equals(p)) {
							n.terrainMode = p.terrainMode;
							n.passable = p.passable;
						}
					}
				}

				_triangles = deln.triangles;
				quadtree.SetTo(deln.bounds.x, deln.bounds.y, deln.bounds.width, deln.bounds.height);
				quadtree.maxLevel = 6;
				count = _triangles.Count;
				for (var p = 0; p < count; p++) {
					_triangles[p].id = p;
					_triangles[p].Validate();
					_triangles[p].qNode = null;
					quadtree.Insert(_triangles[p]);
				}

				var edgeList = deln.edgeList;
				using (RecycleListVO<NavEdge> vo = new RecycleListVO<NavEdge>()) {
					var list = vo.list;
					for (var p = 0; p < edgeList.Count; p++) {
						var edge = edgeList[p];
						// Each boundary edge is oriented so the passable triangle is on the right.
						// Obstacle building relies on that direction to wind outlines the same
						// way.
						if (edge.leftTri != null) {
							if (edge.leftTri.passable) {
								if (edge.rightTri == null || !edge.rightTri.passable) {
									//Right Triangle Not Passable
									//Swap LeftTri With RightTri
									//Change Edge Direction
									var tri = edge.rightTri;
									edge.rightTri = edge.leftTri;
									edge.leftTri = tri;
									var vertex = edge.start;
									edge.start = edge.end;
									edge.end = vertex;
								}
							}
							// After orientation, only edges that divide passable from non-passable
							// or empty space become obstacle edges; edges inside walkable areas
							// are skipped.
							if (edge.rightTri != null && edge.rightTri.passable) {
								if (edge.leftTri == null || !edge.leftTri.passable) {
									list.Add(edge);
								}
							}
						}
					}

					obstacles = NavObstacleTools.Build(list, obstacles);
					BuildCollideMesh();
				}
			} else { //Make Empty
				_triangles.Clear();
				// An empty mesh still gets a small 10 by 10 quadtree so later lookups have a root
				// to query.
				quadtree.SetTo(0, 0, 10, 10);
				quadtree.maxLevel = 1;
				_mesh.Clear();
				obstacles.Clear();
			}
			_invalidate = false;
		}

		/// <summary>
		/// Recalculates the obstacle.
		/// </summary>
		public void RecalculateObstacle()
		{
			// Each edge is shared by two triangles, so this set makes sure an edge is flipped and
			// collected only once. Flipping it twice would undo the orientation.
			var dirty = new Dictionary<NavEdge, bool>();
			using (RecycleListVO<NavEdge> vo = new RecycleListVO<NavEdge>()) {
				var list = vo.list;
				for (var p = 0; p < _triangles.Count; p++) {
					NavTriangle tri = _triangles[p];
					for (var q = 0; q < 3; q++) {
						var edge = tri.edges[q];
						if (!dirty.ContainsKey(edge)) {
							dirty.Add(edge, true);
							if (edge.leftTri != null) {
								if (edge.leftTri.passable) {
									if (edge.rightTri == null || !edge.rightTri.passable) {
										//Right Triangle Not Passable
										//Swap LeftTri With RightTri
										//Change Edge Direction
										var tri2 = edge.rightTri;
										edge.rightTri = edge.leftTri;
										edge.leftTri = tri2;
										var vertex = edge.start;
										edge.start = edge.end;
										edge.end = vertex;
									}
								}
								if (edge.rightTri != null && edge.rightTri.passable) {
									if (edge.leftTri == null || !edge.leftTri.passable) {
										list.Add(edge);
									}
								}
							}
						}
					}
				}

				// Only obstacles are rebuilt here. Triangles, quadtree and collide mesh stay
				// untouched, so this suits changes to passable flags.
				obstacles = NavObstacleTools.Build(list, obstacles);
			}
		}

		/// <summary>
		/// Finds the neareast passable tri.
		/// </summary>
		/// <param name="vector">The vector.</param>
		/// <returns>NavNode.</returns>
		public NavTriangle FindNeareastPassableTriangleTo(Vector3 vector)
		{
			if (quadtree != null) {
				// Points outside the quadtree bounds are first snapped to the nearest point on the
				// outer contour, so a triangle can still be found.
				if (!quadtree.ContainsPoint(vector)) {
					vector = FindNeareastPointToMesh(vector).point;
				}
				return quadtree.FindNeareastPassableTrianleToPoint(vector);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Finds Neareast Triangle
		/// </summary>
		/// <param name="tri">Start Triangle</param>
		/// <param name="vector">Nav Position</param>
		/// <returns>NavNode.</returns>
		public NavTriangle FindNeareastPassableTriangleTo(NavTriangle tri, Vector3 vector)
		{
			// This does a best-first search from the start triangle over its neighbours, ordered
			// by distance to the target point, and returns the first passable triangle it reaches.
			if (quadtree.ContainsPoint(vector)) {
				if (tri == null) {
					tri = quadtree.GetTriangleUnderPoint(vector);
				}
				var open_set = new HeapSet();
				open_set.Add(new NavNode(tri));
				var close_set = new Dictionary<NavTriangle, NavNode>();
				var adj_list = new List<NavTriangle>();
				while (!open_set.isEmpy) {
					var cur_node = open_set.Shift();
					//find triangle
					if (cur_node.triangle.passable) {
						// The passable check happens when a node is taken from the open set, so
						// the start triangle itself can be returned.
						return cur_node.triangle;
					}
					//find out neibors
					close_set[cur_node.triangle] = cur_node;
					cur_node.triangle.GetNeighbors(adj_list);
					for (var i = 0; i < adj_list.Count; i++) {
						var node = adj_list[i];
						if (!close_set.ContainsKey(node)) {
							var pitem = node.FindNearestEdgeTo(vector);
							var item = new NavNode(node);
							if (pitem != null) {
								item.totalScore = pitem.distance;
							} else {
								var nedge = cur_node.triangle.GetEdgeToTriangle(node);
								var nitem = nedge.CaculateDistance(vector);
								item.totalScore = nitem == null ? 0 : nitem.distance;
							}
							open_set.Add(item);
							// Neighbours are marked visited when queued, not when expanded, so
							// each triangle enters the open set at most once.
							close_set[node] = item;
						}
					}
				}
				// Returns null when no passable triangle can be reached from the start.
				return null;
			}
			// The point is clamped onto the contour and the search retried; the clamped point is
			// inside the bounds, so the second call does not reach here again.
			vector = FindNeareastPointToMesh(vector).point;
			return FindNeareastPassableTriangleTo(null, vector);
		}

		/// <summary>
		/// Finds the neareast point to mesh.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>NavInterPoint.</returns>
		private InterPoint FindNeareastPointToMesh(Vector3 point)
		{
			// The contour is treated as a closed loop; the modulo links the last vertex back to
			// the first.
			var count = _contours.Count;
			InterPoint inter = null;
			var edge = new NavEdge();
			var dist = float.MaxValue;
			for (var i = 0; i < count; i++) {
				edge.start = _contours[i % count];
				edge.end = _contours[(i + 1) % count];
				var ipoint = edge.CaculateDistance(point);
				if (ipoint.distance < dist) {
					inter = ipoint;
					dist = ipoint.distance;
				}
			}
			return inter;
		}

		/// <summary>
		/// Gets the outline.
		/// </summary>
		/// <returns>List&lt;NavVertex&gt;.</returns>
		public List<NavVertex> Contours()
		{
			return _contours;
		}

		/// <summary>
		/// Finds the nearest edge.
		/// </summary>
		/// <param name="vector">The vector.</param>
		/// <returns>NavInterPoint.</returns>
		public InterPoint FindNearestEdge(Vector3 vector)
		{
			InterPoint inter = null;
			var distance = float.MaxValue;
			foreach (var t in _triangles) {
				var pitem = t.FindNearestEdgeTo(vector);
				if (pitem.distance >= distance) {
					continue;
				}
				inter = pitem;
				inter.triangle = t;
				distance = pitem.distance;
			}
			return inter;
		}

		/// <summary>
		/// Finds the triangle under point.
		/// </summary>
		/// <param name="v">The v.</param>
		/// <returns>NavNode.</returns>
		public NavTriangle FindTriangleUnderPoint(Vector3 v)
		{
			return quadtree.GetTriangleUnderPoint(v);
		}

		/// <summary>
		/// Finds the triangle under point.
		/// </summary>
		/// <param name="v">The v.</param>
		/// <returns>NavNode.</returns>
		public NavTriangle FindTriangleUnderPoint(Vector2 v)
		{
			return FindTriangleUnderPoint(new Vector3(v.x, 0, v.y));
		}

		/// <summary>
		/// Raycasts the specified ray.
		/// </summary>
		/// <param name="ray">The ray.</param>
		/// <param name="info">The information.</param>
		/// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
		public bool Raycast(Ray ray, out NavTriangleHit info)
		{
			info = new NavTriangleHit();
			RaycastHit hitInfo = new RaycastHit();
			// The ray is tested only against layer 31, where the collider set up above sits.
			if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, 1 << 31)) {
				// hitInfo.triangleIndex matches _triangles because BuildCollideMesh writes indices
				// in list order.
				info.triangle = _triangles[hitInfo.triangleIndex];
				info.point = hitInfo.point;
				info.mesh = this;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Calculates the position project on.
		/// </summary>
		/// <param name="basePoint">The base point.</param>
		/// <param name="point">The point.</param>
		/// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
		public bool CaculatePositionProjectOn(Vector3 basePoint, out Vector3 point)
		{
			// The ray starts high above the point and casts straight down, so the result is the
			// mesh surface under the point's x and z.
			basePoint.y = 100000000f;
			var ray = new Ray(basePoint, Vector3.down);
			RaycastHit hitInfo = new RaycastHit();
			if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, 1 << 31)) {
				point = hitInfo.point;
				return true;
			}
			point = new Vector3();
			return false;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>System.Object.</returns>
		public object Clone()
		{
			var nrmMesh = new NavGeometry();
			CopyTo(nrmMesh);
			return nrmMesh;
		}

		/// <summary>
		/// Makes the mesh.
		/// </summary>
		public void BuildCollideMesh()
		{
			// Vertex and index arrays follow list order, which keeps raycast triangle indices
			// matching _triangles.
			var vertices = new Vector3[numVertics];
			for (var i = 0; i < numVertics; i++) {
				var v = GetVertexAt(i);
				vertices[i] = new Vector3(v.x, v.y, v.z);
			}
			var indices = new int[numTriangles * 3];
			var count = numTriangles;
			for (var i = 0; i < count; i++) {
				var tri = GetTriangleAt(i);
				indices[i * 3] = GetVertexIndex(tri.vertexA);
				indices[i * 3 + 1] = GetVertexIndex(tri.vertexB);
				indices[i * 3 + 2] = GetVertexIndex(tri.vertexC);
			}
			if (_mesh) {
				_mesh.Clear();
				_mesh.vertices = vertices;
				_mesh.SetIndices(indices, MeshTopology.Triangles, 0);
			}
			
			if (_collider) {
				_collider.sharedMesh = _mesh;
				_collider.enabled = true;
				// Setting convex on and back off makes the collider take in the new shared mesh
				// data.
				_collider.convex = true;
                _collider.convex = false;
			}
		}

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="to">To.</param>
		public void CopyTo(NavGeometry to)
		{
			to._vertices.Capacity = _vertices.Count;
			for (var i = 0; i < _vertices.Count; i++) {
				to.AddVertics(_vertices[i].Clone());
			}
			to._invalidate = true;
			to.Trianglize();
			// Flags are copied by position, which assumes both triangulations produce triangles in
			// the same order; only the overlapping count is copied.
			var count = Mathf.Min(_triangles.Count, to._triangles.Count);
			for (var i = 0; i < count; i++) {
				to._triangles[i].passable = _triangles[i].passable;
				to._triangles[i].terrainMode = _triangles[i].terrainMode;
			}
			to.RecalculateObstacle();
		}

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public void Reset()
		{
			_invalidate = true;
			_vertices.Clear();
			numVertics = 0;
			_triangles.Clear();
			if (_mesh != null) {
				_mesh.Clear();
			}
			jumpManager.Clear();
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			Reset();
			// Clear is Reset without leaving the dirty flag set, so the next rebuild call does
			// nothing.
			_invalidate = false;
		}

		/// <summary>
		/// Gets the verts.
		/// </summary>
		/// <returns>NavVertex[].</returns>
		public NavVertex[] GetVertics()
		{
			return _vertices.ToArray();
		}

		/// <summary>Releases unmanaged and - optionally - managed resources.</summary>
		public void Dispose()
		{
			if (_mesh != null) {
				_mesh.Clear();
				_mesh = null;
			}
			if (_collider != null) {
				_collider.sharedMesh = null;
				_collider = null;
			}
		}
	}
}
