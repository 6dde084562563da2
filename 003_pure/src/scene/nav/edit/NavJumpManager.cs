using System;
using System.Collections.Generic;
using pure.physic;
using pure.utils.memory;
using UnityEngine;

namespace pure.scene.nav.edit
{
	/// <summary>
	/// Class NavJumpManager.
	/// </summary>
	public class NavJumpManager
	{
		/// <summary>
		/// The _nav mesh
		/// </summary>
		private NavGeometry _navMesh;
		/// <summary>
		/// The _path
		/// </summary>
		private List<NavJump> _path = new List<NavJump>();

		/// <summary>
		/// Gets the paths.
		/// </summary>
		/// <value>The paths.</value>
		public int numPathes { get { return _path.Count; } }

		public List<NavJump> pathList { get { return _path; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="NavJumpManager"/> class.
		/// </summary>
		/// <param name="m">The m.</param>
		public NavJumpManager(NavGeometry m)
		{
			_navMesh = m;
		}

		/// <summary>
		/// Adds the path.
		/// </summary>
		/// <param name="p">The p.</param>
		public void AddJump(NavJump p)
		{
			if (!_path.Contains(p)) {
				_path.Add(p);
				// Adding a jump binds it to this manager's geometry, which its start and end
				// triangle lookups use.
				p.manager = _navMesh;
			}
		}

		/// <summary>
		/// Removes the specified path.
		/// </summary>
		/// <param name="p">The p.</param>
		public void RemoveJump(NavJump p)
		{
			if (_path.Contains(p)) {
				_path.Remove(p);
			}
		}

		/// <summary>
		/// Determines whether [contains] [the specified path].
		/// </summary>
		/// <param name="p">The p.</param>
		/// <returns><c>true</c> if [contains] [the specified path]; otherwise, <c>false</c>.</returns>
		public bool Contains(NavJump p)
		{
			return _path.Contains(p);
		}

		/// <summary>
		/// Gets the path at the specified index.
		/// </summary>
		/// <param name="pathIndex">Index of the path.</param>
		/// <returns>NavJumpPath.</returns>
		public NavJump GetPathAt(int pathIndex)
		{
			return (pathIndex >= 0 && pathIndex < _path.Count) ? _path[pathIndex] : null;
		}

		/// <summary>
		/// Gets the path by unique identifier.
		/// </summary>
		/// <param name="pathId">The path unique identifier.</param>
		/// <returns>NavJumpPath.</returns>
		public NavJump GetPathById(int pathId)
		{
			for (int i = 0, count = _path.Count; i < count; i++) {
				if (_path[i].pathId == pathId) {
					return _path[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the path by position.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <returns>NavJumpNode.</returns>
		public NavJumpFinder FindPathByPosition(Vector3 position)
		{
			// Returns a path for the first jump whose endpoint covers the position. The order of
			// the list decides which jump wins when several overlap.
			for (int i = 0, count = _path.Count; i < count; i++) {
				short testPath = _path[i].HitTest(position);
				if (testPath >= 0) {
					return _path[i].GetPath((NavJumpDir)testPath, null);
				}
			}
			return null;
		}

		/// <summary>
		/// Pops the path.
		/// </summary>
		public void PopJump()
		{
			// Throws when there are no jumps.
			_path.RemoveAt(_path.Count - 1);
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			_path.Clear();
		}
	}
}
