namespace game.ai.entity
{
	/// <summary>
	/// Bone keys: a bone name hashes as BoneCollection hashes it, so the keys meet the bone
	/// collection's. The empty name is the main bone, 0.
	/// </summary>
	public static class RoleBone
	{
		public const int Main = 0;

		/// <summary>
		/// The bone that head-up labels hang on.
		/// </summary>
		public static readonly int Hud = Hash("hud");

		public static int Hash(string name)
		{
			return string.IsNullOrEmpty(name) ? Main : pure.utils.mathTools.GUID.GetHashCode(name);
		}
	}
}
