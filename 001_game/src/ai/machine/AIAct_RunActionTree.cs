/*
 * Plays the entity's Normal action tree for the configured action type and completes when the
 * runner reports done. It either resumes a runner cached by an earlier stop or starts a new one.
 * On stop, a tree whose back mode includes Cache is paused and stored with the entity's position
 * for the next start; any other tree is exited. The ignore setting decides the outcome when the
 * entity has no such tree.
 */
using System;
using game.ai.entity;
using game.ai.scenetree;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
	[CpxAction("ai:runActionTree")]
	public class AIAct_RunActionTree : CpxAction
	{
		public enum IgnoreMode
		{
			[System.ComponentModel.Description("无树时报错")]
			NotIgnore,
			[System.ComponentModel.Description("无树时节点失败")]
			FailureAsNone,
			[System.ComponentModel.Description("无树时节点成功")]
			SuccessAsNone,
			[System.ComponentModel.Description("无树时节点保持运行")]
			RunningAsNone,
		}
		public ActionType mode;
		/// <summary>
		/// Consulted only when the tree lookup fails.
		/// </summary>
		public IgnoreMode ignore;

		protected override void OnStart(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			var en = input.GetEntity<IModelEntity>();
			var ac = en.actionCollection;
			if (!ac.TryGet(mode, ActionPhase.Normal, out ctx.source))
			{
				switch (ignore)
				{
					case IgnoreMode.NotIgnore:
						throw new Exception(
							$"{en.name} Act Tree {mode} lost");
					case IgnoreMode.FailureAsNone:
						ctx.status = CompStatus.FAILURE;
						break;
					case IgnoreMode.SuccessAsNone:
						ctx.status = CompStatus.COMPLETE;
						break;
					case IgnoreMode.RunningAsNone:
						ctx.status = CompStatus.RUNING;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

				// No runner is made, so move_next does nothing and the status stays fixed; with
				// RunningAsNone the node runs until stopped.
				return;
			}

			ctx.status = CompStatus.RUNING;

			// A cached runner takes precedence over building a fresh one.
			var record = ac.GetCachedRunner(ctx.source);
			if (record != null)
			{
				resume_tree(ctx, record);
			}
			else
			{
				start_tree(ctx, en);
			}
		}

		private static void start_tree(Context ctx, IEntity model)
		{
			var s = ctx.source;
			// A tree that is found but has no root always throws, whatever the ignore setting.
			if (s.root == null)
			{
				throw new Exception(
					$"{model.name} AI:Run Scene Comp {ctx.source} lost");
			}

			ctx.runner = new SceneActRunner_Normal(s.root);
			ctx.runner.SetEntity(model);
			ctx.runner.Enter();
		}

		private static void resume_tree(Context ctx, TreeActCache record)
		{
			ctx.runner = record.runner;
			ctx.runner.Resume();
		}

		private static void move_next(Context ctx, double now)
		{
			if (ctx.status == CompStatus.RUNING && ctx.runner != null)
			{
				ctx.runner.Tick(now);
				if (ctx.runner != null && ctx.runner.Done)
				{
					// A runner that finished is exited here, so remove_runner never caches it.
					ctx.runner.Exit();
					ctx.runner = null;
					ctx.status = CompStatus.COMPLETE;
				}
			}
		}

		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			move_next(ctx, input.now);
			return ctx.status.Get();
		}

		private class Context : RpxContext
		{
			internal SceneActRunner_Normal runner;
			internal SourceScene source;

			protected override void Clean()
			{
				source = null;
				this.runner = null;
				base.Clean();
			}
		}

		private static void remove_runner(Context ctx, IModelEntity model)
		{
			if (ctx.runner != null)
			{
				// The Cache bit of the back mode flags decides between discarding and pausing for
				// reuse.
				if ((ctx.source.backMode & BackMode.Cache) == 0)
				{
					ctx.runner.Exit();
				}
				else
				{
					ctx.runner.Pause();
					var record = new TreeActCache
					{
						position = model.position,
						runner = ctx.runner,
					};
					model.actionCollection.CacheRunner(ctx.source, record);
				}

				// Cleared in both branches, so the same runner is not exited or cached twice.
				ctx.runner = null;
			}
		}

		protected override void OnStop(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			var model = input.GetEntity<IModelEntity>();
			remove_runner(ctx, model);
		}
	}
}
