using game.physic;

namespace game.ai.entity
{
	/// <summary>
	/// What a bullet is launched from, an entity or another bullet: its place and facing.
	/// </summary>
	public interface IBulletLauncher : IMovable, IRotatable
	{
	}
}
