// 用于放在地形上的物体对齐地面法线。
using UnityEngine;

namespace pure.scene.asset
{ 
	/// <summary>
	/// Empty abstract MonoBehaviour base with no members of its own.
	/// </summary>
	public abstract class TerrainNormalFitter_Dll : MonoBehaviour
	{
	}
}
