namespace game.ai.firefx
{
	using game.ai.entity;
	using pure.utils.tween;
	using pure.behavior;
	using pure.database.tree;
	
	using UnityEngine;
	/// <summary>
	/// Declares target, duration and offset but its OnStart does nothing.
	/// </summary>
	[Tree("fx:tweenToTarget", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_TweenToTarget : FirefxAction
	{
		private class Context : BTContext
		{
		}

		public TargetType target;
		public float duration;
		public Vector3 offset;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
		}
	}
}
