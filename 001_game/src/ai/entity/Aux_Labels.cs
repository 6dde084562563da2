using System.Collections.Generic;
using game.manager;
using game.mono.data;
using game.mono.data.npc;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.entity
{
	/// <summary>
	/// Makes the labels an NPC's data asks for: head labels (health bar, mouse-over bar, mission
	/// symbol, any) are attached at once; the attack symbol is attached anew each time the entity
	/// enters attack mode; the selected and attack-focus marks are pooled objects kept at the
	/// entity's feet while it is under the mouse or the host's focus.
	/// </summary>
	public class Aux_Labels : IAuxInternalTick
	{
		private class foot_mark
		{
			internal NpcLabelType type;
			internal GameObject prefab;
			internal GameObject instance;
		}

		private IModelEntity _entity;
		private readonly HashSet<NpcLabel> _added = new HashSet<NpcLabel>();
		private readonly List<foot_mark> _marks = new List<foot_mark>();
		private GameObject _attackSymbol;
		private AuxLabel_EnterAttack _attackLabel;
		private ActionMode _mode;

		public void AddLabel(NpcLabel[] labels)
		{
			if (labels == null) return;
			foreach (var label in labels)
			{
				if (label == null || !label.prefab || !_added.Add(label)) continue;
				var prefab = label.prefab;
				switch (label.type)
				{
					case NpcLabelType.HudBlood:
						_entity.Attach(new AuxLabel_HpBar(prefab));
						break;
					case NpcLabelType.MouseOverHud:
						_entity.Attach(new AuxLabel_MouseOver(prefab));
						break;
					case NpcLabelType.Mission:
						_entity.Attach(new AuxLabel_MovieClip(prefab));
						break;
					case NpcLabelType.Any:
						_entity.Attach(new AuxLabel_Any(prefab));
						break;
					case NpcLabelType.EnterAttackSymbol:
						_attackSymbol = prefab;
						break;
					case NpcLabelType.Selected:
					case NpcLabelType.AttackFocus:
						_marks.Add(new foot_mark {type = label.type, prefab = prefab});
						break;
				}
			}
		}

		void IAuxiliary.SetEntity(IEntity entity)
		{
			_entity = (IModelEntity) entity;
		}

		void IAuxiliary.Enter()
		{
			_mode = _entity.mode;
		}

		void IAuxiliary.Exit()
		{
			foreach (var m in _marks)
				hide(m);
		}

		void ITicker.Tick(double now)
		{
			var mode = _entity.mode;
			if (mode != _mode)
			{
				_mode = mode;
				if (mode == ActionMode.Attack && _attackSymbol)
				{
					if (_attackLabel != null) _entity.Detach(_attackLabel);
					_attackLabel = _entity.Attach(new AuxLabel_EnterAttack(_attackSymbol) {active = true});
				}
			}

			if (_marks.Count == 0) return;
			var host = SceneCenter.followTarget as IModelEntity;
			foreach (var m in _marks)
			{
				var on = _entity.visible && _entity.isRendering && (m.type == NpcLabelType.Selected
					? EntityManager.entityUnderMouse == _entity
					: host != null && host.targets.Get(TargetType.HostFocus) == _entity);
				if (!on)
				{
					hide(m);
					continue;
				}

				if (!m.instance)
				{
					m.instance = GameObjectPool.Get(m.prefab, LifeMode.SceneLife);
					GameObjectUtils.SetActive(m.instance, true);
				}

				m.instance.transform.position = _entity.position;
			}
		}

		private static void hide(foot_mark m)
		{
			if (!m.instance) return;
			GameObjectPool.Back(m.instance);
			m.instance = null;
		}
	}
}
