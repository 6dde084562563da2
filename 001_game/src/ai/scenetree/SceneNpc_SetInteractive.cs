/*
 * Sets the host's visibility, its interactivity or both, as chosen by a flags mode, and completes
 * at start.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using pure.utils.mathTools;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.assetdb;
using game.ai.entity;
using pure.physic;
using UnityEngine.AI;
using game.ai.runner;
using pure.database;
using game.debug;
using game.mono.range;
using game.mediator;
using UnityEngine.SceneManagement;
using pure.utils.memory;
using pure.utils.debug;
using pure.utils.animation;
using game.mono.area;
using game.ai.auxliliary;

using game.mono.data;

namespace game.ai.scenetree {
	[TreeAttribute("scene:setInteractive")]
	public sealed class SceneNpc_SetInteractive : SceneActBase {
		[Flags]
		public enum Mode {
			[Description("可见")] Visible=1,
			[Description("可交互")] Interactive=2
		}

		public Mode mode;
		public bool interactive;
		public bool visible;

		protected override void OnStart(SceneInput input, SceneOutput output) {
			// Each flag only chooses whether its bool is applied. For example, mode Visible with
			// interactive true leaves interactivity untouched and sets only visible, from its own
			// field.
			if ((mode & Mode.Interactive) != 0) {
				input.host.interactive = interactive;
			}

			if ((mode & Mode.Visible) != 0) {
				input.host.visible = visible;
			}

			GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			return BehaviorStatus.Success;
		}
	}

}
