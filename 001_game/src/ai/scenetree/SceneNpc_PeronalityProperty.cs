/*
 * Writes ten personality values, set per node, to the host's property collection, sends them to
 * Lua in one batch keyed by host id, and finishes at start.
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
using game.mono.data;
using game.lua;
using pure.lua;
using XLua;

namespace game.ai.scenetree {
	[TreeAttribute("scene:personalityProperty")]
	public sealed class SceneNpc_PeronalityProperty : SceneActBase {

		/// <summary>
		/// Every trait defaults to 500 except honor, which starts at 0.
		/// </summary>
		public int firm = 500;
		public int voluntary = 500;
		public int justice = 500;
		public int guard = 500;
		public int alarm = 500;
		public int duty = 500;
		public int seekHelp = 500;
		public int help = 500;
		public int survival = 500;
		public int honor;
		
		/// <summary>
		/// Each key is written twice: into the batch table under its name, and into the entity's
		/// collection under the id that Key2Id maps it to.
		/// </summary>
		static void set_value(string key, float val, LuaTable tb, IModelEntity e) {
			tb.Set(key, val);
			var id = PropertyData.Key2Id(key);
			e.propertyCollection.Set(id, val);
		}
		
		
		protected override void OnStart(SceneInput input, SceneOutput output) {
			var e = input.host;
			var tb = LuaManager.NewTable();
			set_value("firm", firm, tb, e);
			set_value("voluntary", voluntary,tb, e);
			set_value("justice", justice,tb, e);
			set_value("guard", guard,tb, e);
			set_value("alarm", alarm,tb, e);
			set_value("duty", duty,tb, e);
			set_value("seekHelp", seekHelp,tb, e);
			set_value("help", help,tb, e);
			set_value("survival", survival,tb, e);
			set_value("honor", honor,tb, e);
			BridgeCallLua.SetBatchProperties(input.host.id, tb);
			// The table is filled completely before the batch call and disposed right after it.
			tb.Dispose();
			GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
		}

		protected override pure.behavior.BehaviorStatus OnUpdate(SceneInput input, SceneOutput output) {
			return pure.behavior.BehaviorStatus.Success;
		}

	}

}
