/*
 * OnHit gets a HitPhase and the hit context by ref, so implementers can change it.
 */
namespace game.ai.entity
{
	public interface IHitProof
	{
		IModelEntity self { get; }

		bool temp { get; }

		void Exit();

		void OnHit(HitPhase phase, ref HitContext ctx);
	}
}
