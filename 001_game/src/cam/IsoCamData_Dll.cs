/*
 * Serialized camera settings asset holding an offset, culled layer mask, distance, height,
 * elasticity, and a scalar axis with a value range.
 */
using System;
using pure.refactor;
using UnityEngine;

namespace game.cam
{
	using pure.scene.enumerators;

	public abstract class IsoCamData_Dll:ScriptableObject
	{
		public CameraType type;
		public Vector3 offset;

		
		[LayerType]
		public int ignoreLayers;
		public float distance=7;
		public float height=3;
		[Range(1, 100)]
		public float elaticity=1;
		public enum ScalarAxis
		{
			X,
			Y,
			Z
		}
		
		public Axis scalarAxis=Axis.Y;
		public Vector2 range=new Vector2(3,20);
    }
}
