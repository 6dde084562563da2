/*
 * Owns a container GameObject on layer 16 that groups several child renderers of one entity.
 * Children are replaced as a batch: BeginAdd, then Add for each child, then EndAdd. Add throws
 * outside that window. Each tick every child ticks with a shared context. After a batch change,
 * one child is picked as the physics model, bones are relinked and OnModelChanged runs.
 */
using System;
using System.Collections.Generic;
using game.ai.auxliliary;
using game.manager;
using UnityEngine;
using pure.database;
using pure.stateMachine;

namespace game.ai.entity
{
	public class ComplexRenderer : RendererCore
	{
		private IChildRenderer[] _children = ZeroBuffer<IChildRenderer>.Buffer;
		private bool _locked = true;
		/// <summary>
		/// This static counter gives each instance a distinct name, "complex 0", "complex 1" and so
		/// on.
		/// </summary>
		private static int count = 0;
		private int _index;

		public ComplexRenderer()
		{
			var o = new GameObject("complex " + count++)
			{
				layer = 16
			};
			o.AddComponent<entity_ref>().render = this;
			this.model = o;
			this.transform = o.transform;
			if (SceneCenter.root) transform.SetParent(SceneCenter.root.transform, true);
		}

		public string name
		{
			get => model.name;
			set => model.name = value;
		}

		internal bool childDirty { private get; set; }

		public int numChildren => _children == null ? 0 : _children.Length;

		public override void GetMaterials(List<Material> to)
		{
			foreach (var child in _children)
			{
				child.GetMaterials(to);
			}
		}

		/// <summary>
		/// Exits and drops the old children, then allocates exactly num slots. Add fills them in
		/// order, and each child's index equals its slot.
		/// </summary>
		public void BeginAdd(int num)
		{
			clear_children();
			_index = 0;
			_children = new IChildRenderer[num];
			_locked = false;
		}

		public void Add(IChildRenderer child)
		{
			if (_locked) throw new Exception("locked");
			child.index = _index;
			_children[_index] = child;
			child.Enter(this);
			++_index;
		}

		public void EndAdd()
		{
			childDirty = true;
			_locked = true;
		}

		protected override void OnTick()
		{
			var ctx = new ChildContext
			{
				frame = -1
			};
			for (var index = 0; index < _children.Length; index++)
			{
				var child = _children[index];
				child.Tick(ref ctx);
			}

			if (childDirty)
			{
				childDirty = false;
				update_physic();
				foreach (var child in _children)
				{
					child.LinkBone();
				}

				OnModelChanged();
			}
		}

		/// <summary>
		/// Only the first visible child that has a model and the Collider setting becomes the
		/// physics child, and Aux_Physic is attached if missing. If no child qualifies, every
		/// isPhysic becomes false and the physics model is left as it was.
		/// </summary>
		private void update_physic()
		{
			IChildRenderer phy = null;
			for (var index = 0; index < _children.Length; index++)
			{
				var child = _children[index];
				if (!child.visible || !child.model || (child.setting & ChildRendererSetting.Collider) == 0) continue;
				var p = (this.entity.GetAttach<IAuxPhysic>() ?? this.entity.Attach(new Aux_Physic()));
				p.ChangeModel(child.model);
				phy = child;
				break;
			}

			foreach (var child in _children)
			{
				child.isPhysic = child == phy;
			}
		}

		/// <summary>
		/// Prefers the physics child for the bone, then any other visible child. Children marked
		/// stopSupport are always skipped.
		/// </summary>
		public IChildRenderer FindSupport(string bone)
		{
			foreach (var child in _children)
			{
				if (child.stopSupport || !child.visible || !child.isPhysic || !child.SupportBone(bone))
					continue;
				return child;
			}

			foreach (var child in _children)
			{
				if (child.stopSupport || !child.visible || child.isPhysic || !child.SupportBone(bone))
					continue;
				return child;
			}

			return null;
		}

		public override IChildRenderer GetChildByName(string child)
		{
			foreach (var o in _children)
			{
				if (o.name == child)
				{
					return o;
				}
			}

			return null;
		}

		public override IChildRenderer GetChild(int namehash)
		{
			foreach (var o in _children)
			{
				if (o.namehash == namehash)
				{
					return o;
				}
			}

			return null;
		}

		private void clear_children()
		{
			if (_children != null)
			{
				foreach (var child in _children)
				{
					child.Exit();
				}
			}

			_children = ZeroBuffer<IChildRenderer>.Buffer;
		}

		public override GameObject GetPrefab(int bone)
		{
			if (_children != null)
			{
				foreach (var o in _children)
				{
					// The bone argument is matched against each child's namehash.
					if (o.namehash == bone)
					{
						return o.prefab;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Left empty; visibility is handled by each child renderer.
		/// </summary>
		protected override void SetRenderEnable(bool val)
		{
		}

		protected override void OnExit()
		{
			clear_children();
			base.OnExit();
		}
	}
}
