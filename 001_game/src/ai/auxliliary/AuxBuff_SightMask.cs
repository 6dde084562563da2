/*
 * Timed buff that caps its entity's sight and, on the host entity, adds a fog mask to the main
 * camera. The sight cap is the midpoint of the range, e.g. range (4, 10) caps sight at 7. The
 * camera's fog group shares one mask per distinct range and counts its users. A newly created mask
 * turns off the base fog and every other mask, and the base fog returns only when no masks remain.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.mono.mono;
using pure.stateMachine;
using UnityEngine;

namespace game.ai.auxliliary
{
	public class AuxBuff_SightMask : TimeoutAuxiliary, IAuxBuff, ISightModifer
	{
		private fog_group _group;
		private readonly Vector2 _range;
		private readonly float _sight;

		public long buffId { get; }
		public AuxBuff_SightMask(long buffId,Vector2 range, double due) : base(due)
		{
			this.buffId = buffId;
			_sight = (range.x + range.y) * 0.5f;
			_range = range;
		}
		
		private void add_mask()
		{
			if(!entity.isHost)
				return;
			var cam = SceneCenter.mainCamera;
			if(!cam)
				return;
			_group  = cam.GetComponent<fog_group>();
			if(!_group)
			{
				_group = cam.gameObject.AddComponent<fog_group>();
				_group.Init();
			}
			_group.Add(_range);
		}

		protected override void OnEnter()
		{
			add_mask();
		}
		
		protected override void OnExit()
		{
			if(_group)
				_group.Remove(_range);
			_group = null;
		}

		void ISightModifer.Modify(IModelEntity self, ref float sight)
		{
			sight = Math.Min(_sight,sight);
		}
		
		private class fog_group : MonoBehaviour
		{
			private  FogSetting_Dll _base;
			private Dictionary<int, sight_mask> _fogs = new Dictionary<int, sight_mask>();
			internal void Init()
			{
				_base = GetComponent<FogSetting_Dll>();			
			}
			internal void  Add(Vector2 range)
			{
				// Equal ranges hash to the same key, so a second buff with the same range reuses
				// the mask and bumps its usage instead of adding a component.
				var key = range.GetHashCode();
				sight_mask fog;
				if(_fogs.TryGetValue(key, out fog))
				{
					fog.usage++;
					fog.activate = true;
					return;
				}
				fog = gameObject.AddComponent<sight_mask>();
				fog.fogMin = range.x;
				fog.fogMax = range.y;
				if(_base)
					fog.fogColor = _base.fogColor;
				fog.method = FogSetting_Dll.Method.YAxis;
				fog.usage++;
				if(_base)
					_base.activate = false;
				foreach(var kv in _fogs)
					kv.Value.activate = false;
				_fogs.Add(key, fog);
			}
			
			internal void Remove(Vector2 range)
			{
				var key = range.GetHashCode();
				sight_mask fog;
				if(!_fogs.TryGetValue(key, out fog))
					return;
				fog.usage--;
				if(fog.usage > 0)
					return;
				_fogs.Remove(key);
				DestroyImmediate(fog);
				// Only the first remaining mask in enumeration order is reactivated, and the base
				// fog stays off while any mask is left.
				if(_fogs.Count > 0)
				{
					foreach(var kv in _fogs)
					{
						kv.Value.activate = true;
						return;
					}
				}
				if(_base)
					_base.activate = true;
			}
		}

		private class sight_mask : FogSetting_Dll 
		{
			internal int usage;
		}
	}
}
