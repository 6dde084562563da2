/*
 * A position that converts to Vector3 and can be set from three components or from a vector.
 */
using UnityEngine;

namespace pure.utils.polygen
{
	public interface IVertex
	{
		Vector3 ToVec();

		void Set( float nx, float ny, float nz );
		void Set( Vector3 position );
	}
}
