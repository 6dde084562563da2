/*
 * Shows an NPC function panel by calling the show function of a named Lua table with the host id.
 * It can optionally stay running until that panel has been shown and then hidden.
 */
using System;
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
using XLua;
using pure.lua;

namespace game.ai.scenetree {
	[TreeAttribute("scene:showNpcFuncPanel")]
	public sealed class SceneNpc_OpenFuncPanel : SceneActBase {
		class Context : BTContext {
			public MediatorCore view;
			public bool alreadyOpen;
		}
		public string panel;
		public bool waitClose;
		public bool closeOnStop;

		protected override void OnStart(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			// An unknown panel name is logged and the node completes without showing anything.
			if (!LuaManager.TryGet(panel, out var tb)) {
				UnityEngine.Debug.LogError($"Lua table {panel} not found");
				c.status = CompStatus.COMPLETE;
				return;
			}
			var func = tb.Get<LuaFunction>("show");
			if (waitClose) {
				// In wait mode, show must return the panel name, which is used to look up the
				// panel's mediator; an empty name throws.
				var panelName = func.Func<long, string>(input.host.id);
				if (string.IsNullOrEmpty(panelName)) throw new Exception($"{panel}.show must return the panel name");
				c.view = PanelManager.GetMediator(panelName);
				// alreadyOpen records whether the panel was already active at start, so a panel
				// that only becomes active a tick later is still awaited.
				c.alreadyOpen = c.view.active;
				c.status = CompStatus.RUNING;
			}
			else {
				func.Action(input.host.id);
				c.status = CompStatus.COMPLETE;
			}
		}

		protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			var c = GetContext<Context>(input);
			if (c.status == CompStatus.RUNING && waitClose) {
				if (c.view.active) {
					c.alreadyOpen = true;
				}

				// Completion needs the panel seen active and then inactive. For example, inactive,
				// active, inactive over three ticks completes on the third.
				if (c.alreadyOpen && !c.view.active) {
					c.status = CompStatus.COMPLETE;
				}
			}

			return c.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
		}
	}

}
