/*
 * Timed buff that carries int-keyed float property values read from a Lua array. While attached,
 * it sits in the entity's property collection and answers lookups through TryGet.
 */
using game.ai.entity;
using pure.database.kv;
using pure.stateMachine;
using XLua;

namespace game.ai.auxliliary
{
	public class AuxBuff_Properites :TimeoutAuxiliary ,IAuxBuff
	{
		public long buffId { get;}
		private HashMap<int,float> _map = HashMap<int,float>.Get();
		public AuxBuff_Properites(long id,LuaTable tb,double due):base(due)
		{
			buffId = id;
			// Lua arrays are 1-based; nil entries are skipped, and a repeated key keeps the later
			// value.
			for(var i=1;i <= tb.Length;i++)
			{
				var node = tb.Get<int,LuaTable>(i);
				if(node == null)
					continue;
				var k = node.Get<string,int>("key");
				var v = node.Get<string,float>("value");
				_map[k] = v;
			}
		}

		public bool TryGet(int key, out float val)
		{
			return _map.TryGet(key, out val);
		}

		protected override void OnEnter()
		{
			entity.propertyCollection.Add(this);
		}

		protected override void OnExit()
		{
			entity.propertyCollection.Remove(this);
			if(_map == null)
				return;
			HashMap<int,float>.Back(_map);
			_map = null;
		}
	}
}
