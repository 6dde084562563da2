using System;
using System.Collections.Generic;
using pure.physic;
using UnityEngine;
using pure.utils.memory;

namespace pure.scene.nav.edit
{
	/// <summary>
	/// Class NavJump.
	/// </summary>
	public class NavJump
	{
		#pragma warning disable 1591
		/// <summary>
		/// The path unique id
		/// </summary>
		public short pathId;
		/// <summary>
		/// The type
		/// </summary>
		public short type;
		/// <summary>
		/// The radius
		/// </summary>
		public float radius = 0.5f;
		public short srcLayer;
		public short dstLayer;
		public  NavDirection direction = NavDirection.Forward|NavDirection.Backward;
		/// <summary>
		/// The _queue
		/// </summary>
		private List<JumpPoint> _queue = new List<JumpPoint>();
		internal NavGeometry manager;

		/// <summary>
		/// Gets the num nodes.
		/// </summary>
		/// <value>The num nodes.</value>
		public int numNodes { get { return _queue.Count; } }

		/// <summary>
		/// Gets the head.
		/// </summary>
		/// <value>The head.</value>
		public JumpPoint head { get { return _queue.Count > 0 ? _queue[0] : null; } }

		/// <summary>
		/// Gets the tail.
		/// </summary>
		/// <value>The tail.</value>
		public JumpPoint tail { get { return _queue.Count > 0 ? _queue[_queue.Count - 1] : null; } }

		private NavTriangle _startTriangle;
		/// <summary>
		/// Gets the start triangle.
		/// </summary>
		/// <value>The start triangle.</value>
		public NavTriangle startTriangle {
			get {
				if (_startTriangle == null) {
					// Found lazily and cached; the cache is cleared whenever nodes change, and
					// head must exist here.
					_startTriangle = manager.FindTriangleUnderPoint(head.ToVec());	
				}
				return _startTriangle;
			}
		}

		private NavTriangle _endTriangle;
		/// <summary>
		/// Gets the end triangle.
		/// </summary>
		/// <value>The end triangle.</value>
		public NavTriangle endTriangle {
			get {
				if (_endTriangle == null) {
					_endTriangle = manager.FindTriangleUnderPoint(tail.ToVec());
				}
				return _endTriangle;
			}
		}

		/// <summary>
		/// Gets the node list.
		/// </summary>
		/// <value>The nodes.</value>
		public List<JumpPoint> nodes { get { return _queue; } }

		/// <summary>
		/// Adds the node from head.
		/// </summary>
		/// <param name="n">The n.</param>
		public void AddNode(JumpPoint n)
		{
			if (!_queue.Contains(n)) {
				_queue.Add(n);
				n.parent = this;
				InvalidateTriangle();
			}
		}

		/// <summary>
		/// Removes the specified waypoint.
		/// </summary>
		/// <param name="n">The n.</param>
		public void RemoveNode(JumpPoint n)
		{
			if (_queue.Contains(n)) {
				n.parent = null;
				_queue.Remove(n);
				InvalidateTriangle();
			}
		}

		/// <summary>
		/// Gets the node at the index.
		/// </summary>
		/// <param name="nodeIndex">Index of the node.</param>
		/// <returns>NavJumpNode.</returns>
		public JumpPoint GetNodeAt(int nodeIndex)
		{
			return _queue[nodeIndex];
		}

        /// <summary>
        /// This fills a finder with the nodes in travel order, reusing the one passed in after
        /// resetting it. An empty queue leaves head and tail null, and reading from or to from them
        /// then fails.
        /// </summary>
        public NavJumpFinder GetPath(NavJumpDir dir, NavJumpFinder to = null)
		{
			if(_queue == null) {
                return null;
            }
            if(to != null){
                to.Reset();
            } else {
                to = new NavJumpFinder();
            }
            JumpPoint from, target;
            if(dir == NavJumpDir.Order){
                from = head;
                target = tail;
                foreach(var p in _queue){
                    to.AddPoint(p.ToVec());
                }
            } else {
                from = tail;
                target = head;
                var k = _queue.Count;
                while(--k >= 0){
                    to.AddPoint(_queue[k].ToVec());
                }
            }
            to.dir = dir;
            to.pathId = pathId;
            to.from = from.ToVec();
            to.to = target.ToVec();
            return to;
		}

		/// <summary>
		/// Hits the test.
		/// </summary>
		/// <param name="testPoit">The test poit.</param>
		/// <returns>System.Int32.</returns>
		public short HitTest(Vector3 testPoit)
		{
			// A point is tested against the head only when forward travel is allowed and against
			// the tail only when backward travel is allowed. The result doubles as the NavJumpDir
			// value.
			if(_queue.Count == 0) {
				return -1;
			}
			if((direction& NavDirection.Forward)!=0 && HitPoint(testPoit, head.ToVec())) {
                return NavJumpFinder.HEAD_TAIL;
            }
            if((direction& NavDirection.Backward)!=0 && HitPoint(testPoit, tail.ToVec())) {
                return NavJumpFinder.TAIL_HEAD;
            }
			return -1;
		}

		/// <summary>
		/// Hits the point.
		/// </summary>
		/// <param name="a">a.</param>
		/// <param name="b">The b.</param>
		/// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
		private bool HitPoint(Vector3 a, Vector3 b)
		{
			// This is a square test on the ground plane, not a circle; height is ignored.
			return Mathf.Abs(a.x - b.x) < radius && Mathf.Abs(a.z - b.z) < radius;
		}

		/// <summary>
		/// Invalidates the triangle.
		/// </summary>
		public void InvalidateTriangle()
		{
			_startTriangle = _endTriangle = null;
		}

		/// <summary>
		/// Gets the way points.
		/// </summary>
		/// <returns>Vector3[].</returns>
		public Vector3[] GetWayPoints()
		{
			Vector3[] path = new Vector3[_queue.Count];
			for(var i =0; i < _queue.Count;i++){
				path[i] = _queue[i].ToVec();
			}
			return path;
		}

		/// <summary>
		/// Gets the nodes.
		/// </summary>
		/// <returns>NavJumpNode[].</returns>
		public JumpPoint[] GetNodes()
		{
			return _queue.ToArray();
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>NavJumpPath.</returns>
		public NavJump Clone()
		{
			// Layers and manager are not copied; the clone must be added to a manager before its
			// triangles are looked up.
			var path = new NavJump{
				_queue = new List<JumpPoint>(_queue.Count),
				pathId = this.pathId,
				type = this.type,
				radius = this.radius,
				direction = this.direction
			};
			for (var i = 0; i < _queue.Count; i++) {
				path.AddNode(_queue[i].Clone());
			}
			return path;
		}
		#pragma warning restore 1591
	}
}
