/*
 * Opens a named panel for the host through PanelManager. It can wait until the panel has been
 * shown and closed, and can hide the panel when the node's context is cleaned.
 */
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

using game.lua;
using game.mono.data;

namespace game.ai.scenetree {
	[TreeAttribute("scene:npcOpenPanel")]
	public sealed class SceneNpc_OpenPanel : SceneActBase {

		class Context : BTContext {
			public MediatorCore view;
			public bool alreadyOpen;
			public bool autoClose;

			/// <summary>
			/// With autoClose set (copied from closeOnStop), cleanup hides the panel; the view
			/// reference is dropped in either case.
			/// </summary>
			protected override void Clean() {
				base.Clean();
				if (view != null && autoClose) {
					view.Hide();
				}

				view = null;
				alreadyOpen = false;
			}
		}

		public string panel;
		public bool waitClose;
		public bool closeOnStop;

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			c.view = PanelManager.Open(panel, input.host.id);
			c.autoClose = closeOnStop;
			
			// A panel that does not open is logged and the node completes, so the tree goes on.
			if (c.view == null) {
				c.status = CompStatus.COMPLETE;
				GlobalLogger.Error($"panel {panel} lost");
				return;
			}

			if (waitClose) {
				c.alreadyOpen = c.view.active;
				c.status = CompStatus.RUNING;
			}
			else {
				c.status = CompStatus.COMPLETE;
			}
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			if (c.status == CompStatus.RUNING && waitClose) {
				if (c.view.active) {
					c.alreadyOpen = true;
				}

				// Completion needs the view seen active at least once and inactive afterwards; a
				// view active at start counts as seen.
				if (c.alreadyOpen && !c.view.active) {
					c.status = CompStatus.COMPLETE;
				}
			}

			return c.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
		}
	}

}
