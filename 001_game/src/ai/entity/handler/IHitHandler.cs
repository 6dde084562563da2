/*
 * The setters return the handler, allowing chains like SetSelf(e).SetPrev(p).Start(), followed by
 * Tick and Stop.
 */
namespace game.ai.entity.handler
{
	public interface IHitHandler
	{
		bool deadly { get; }
		bool done { get; }
		bool breakable { get; }
		bool onAir { get; }
		bool Block(HitInfo info);
		IHitHandler SetSelf(IModelEntity self);

		IHitHandler SetPrev(IHitHandler prev);

		IHitHandler Start();

		void Tick(double now);

		void Stop();
	}
}
