/*
 * Plays an optional pre-think action tree, then asks the entity's think collection for a task at
 * the configured phase. It then plays the accept tree or the reject tree, depending on whether a
 * task came back. When the last tree finishes, or when a tree is absent, the task is executed or
 * the entity goes idle. The nested context holds the runner and phase across ticks, and Clean
 * exits any live runner.
 */
using System;
using game.ai.entity;
using game.ai.personality;
using game.ai.personality.task;
using game.ai.scenetree;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
	[CpxAction("ai:receiveMessage")]
	public class AIAct_ReceiveMessage : CpxAction
	{
		/// <summary>
		/// Phase passed to the think collection; an entity lacking it raises an exception.
		/// </summary>
		public ThinkPhase think;
		/// <summary>
		/// Selects which action's Normal, Accept and Rejfect trees are used.
		/// </summary>
		public ActionType action;

		protected override void OnStart(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			ctx.Start(input, this);
		}

		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
		{
			var ctx = GetContext<Context>(input);
			ctx.Tick(input.now);
			return ctx.status.Get();
		}


		private class Context : RpxContext
		{
			private SourceScene _prev, _yes, _no;
			private SceneActRunner_Normal _runner;
			/// <summary>
			/// Prev while the Normal tree plays; After once think has run.
			/// </summary>
			private enum Phase
			{
				Prev,
				After,
			}

			private Phase _phase;
			private NpcTask _nextTask;
			private IModelEntity _model;
			private AIAct_ReceiveMessage _cpx;
			internal void Start(CpxInput input, AIAct_ReceiveMessage cpx)
			{
				var en = _model = input.GetEntity<IModelEntity>();
				_cpx = cpx;
				status = CompStatus.RUNING;
				var ac = en.actionCollection;
				ac.TryGet(cpx.action, ActionPhase.Normal, out _prev);
				ac.TryGet(cpx.action, ActionPhase.Accept, out _yes);
				ac.TryGet(cpx.action, ActionPhase.Rejfect, out _no);
				_phase = Phase.Prev;
				// With no Normal tree, thinking happens immediately inside Start.
				if (!create_runner(_prev))
				{
					think(input.now);
				}
			}

			private bool create_runner(SourceActionCore act)
			{
				// Any previous runner is exited first, so at most one runner is alive per context.
				dispose_tree();
				if (act == null || act.root == null)
				{
					return false;
				}

				var tree = act.root;
				if (tree == null)
				{
					return false;
				}

				_runner = new SceneActRunner_Normal(tree);
				_runner.SetEntity(_model);
				_runner.Enter();
				return true;
			}

			internal void Tick(double now)
			{
				if (status == CompStatus.RUNING && _runner != null)
				{
					_runner.Tick(now);
					// A finished runner routes to movenext, which thinks after the Prev tree and
					// completes after the After tree.
					if (_runner.Done)
					{
						movenext(now);
					}
				}
			}

			private void think(double now)
			{
				var ct = _model.thinkCollection;
				if (!ct.Contains(_cpx.think))
				{
					throw new Exception(
						$"{_model.name} require think at phase [{_cpx.think}]");
				}

				_phase = Phase.After;
				_nextTask = ct.Think(_cpx.think, now);
				if (_nextTask == null)
				{
					// A null task picks the reject tree; if that tree is missing, the node
					// completes straight away.
					status = create_runner(_no) ? CompStatus.RUNING : CompStatus.COMPLETE;
				}
				else
				{
					status = create_runner(_yes) ? CompStatus.RUNING : CompStatus.COMPLETE;
				}

				run_task();
			}

			private void run_task()
			{
				// While a reply tree still runs, the task waits; movenext calls run_task again
				// when that tree ends.
				if (status == CompStatus.COMPLETE)
				{
					if (_nextTask != null)
					{
						_nextTask.Execute(_model);
					}
					else
					{
						_model.mode = ActionMode.Idle;
					}
				}
			}

			private void movenext(double now)
			{
				dispose_tree();
				if (_phase == Phase.Prev)
				{
					think(now);
				}
				else
				{
					status = CompStatus.COMPLETE;
					run_task();
				}
			}

			private void dispose_tree()
			{
				if (_runner != null)
				{
					_runner.Exit();
					_runner = null;
				}
			}

			protected override void Clean()
			{
				// Exits a runner that is still playing if the node is stopped or recycled
				// mid-tree.
				dispose_tree();
				_prev = null;
				_yes = null;
				_no = null;
			}
		}
	}
}
