/*
 * Explicitly numbered 0 to 2: OnSearch, OnBeforeHit, OnDamage.
 */
using XLua;

namespace game.ai.entity
{
	public enum HitPhase
	{
		OnSearch = 0,
		OnBeforeHit = 1,
		OnDamage = 2
	}
}
