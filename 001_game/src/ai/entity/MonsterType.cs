/*
 * Monster, Elite and Boss are 0 to 2; None is -1, so default(MonsterType) is Monster.
 */
namespace game.ai.entity
{
	public enum MonsterType
	{
		Monster,
		Elite,
		Boss,
		None=-1
	}
}
