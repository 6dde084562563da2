/*
 * Declares TerrainNormalFitter as a sealed subclass of TerrainNormalFitter_Dll that adds no
 * members.
 */
using pure.scene.asset;

namespace mono.fbx
{
	public sealed class TerrainNormalFitter : TerrainNormalFitter_Dll
	{
	}
}
