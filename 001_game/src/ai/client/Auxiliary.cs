/*
 * Declares a three-value transform mode enum and a ticked receiver that accepts server transform
 * and dead-fall actions and reports forced movement.
 */
using pure.stateMachine;
using pure.ticker;
using game.mono.data;
using game.physic;

namespace game.ai.client
{
	public enum Action_TransformMode
	{
		None,
		ForceSmooth,
		ForceHard,
	}

	public interface IAuxServerReceiver: IAuxInternalTick
	{
		// 强制移动
		bool forceMoving { get; }
		void Recv(Action_Transform info);

		void Recv(Action_DeadFall info);
	}
}
