using System.Collections.Generic;
using game.manager;
using pure.scene.asset;
using pure.stateMachine;
using pure.utils.color;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.entity
{
	/// <summary>
	/// Base of an entity's root renderer. Each tick it lets the subclass update, then puts the model
	/// where the entity is (position, orientation limited to supportAngle steps, facing the camera
	/// or mirrored when asked, scale), refreshes the entity's bones from the model, records the
	/// drawn position in renderCollection.renderPos, follows the entity's visibility and lets the
	/// model's IRendererModifiers draw focus and selection.
	/// </summary>
	public abstract class RendererCore : IModelRenderer, IAuxInternalTick
	{
		private bool _visible = true;
		private bool _entityVisible = true;
		private bool _modelDirty;
		private List<FbxBone_Dll> _bones = new List<FbxBone_Dll>();
		private IRendererModifier[] _modifiers;

		public GameObject model { get; protected set; }
		public Transform transform { get; protected set; }
		public IModelEntity entity { get; private set; }
		public ColorMatrix colorTransform { get; set; }

		/// <summary>
		/// Whether Exit hands the model back to the pool.
		/// </summary>
		public bool clearObjectAsDisposed { get; set; } = true;

		public int supportAngle;
		public int angleOffset;
		public bool mirror;
		public float mirrorSector;
		public bool faceCamera;
		public float faceCameraOffsetY;

		public bool visible
		{
			get => _visible;
			set
			{
				if (_visible == value) return;
				_visible = value;
				SetRenderEnable(value);
			}
		}

		public bool rendering => model && _visible && entity != null && entity.visible;

		public abstract void GetMaterials(List<Material> to);

		public virtual GameObject GetPrefab(int bone)
		{
			return null;
		}

		public virtual IChildRenderer GetChildByName(string name)
		{
			return null;
		}

		public virtual IChildRenderer GetChild(int namehash)
		{
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return model ? model.GetComponentInChildren<T>() : default;
		}

		public IList<T> GetComponentsInChildren<T>()
		{
			return model ? model.GetComponentsInChildren<T>() : new T[0];
		}

		void IAuxiliary.SetEntity(IEntity val)
		{
			entity = (IModelEntity) val;
		}

		void IAuxiliary.Enter()
		{
			_entityVisible = entity.visible;
			OnEnter();
		}

		void pure.ticker.ITicker.Tick(double now)
		{
			OnTick();
			if (entity == null) return;
			if (_entityVisible != entity.visible)
			{
				_entityVisible = entity.visible;
				visible = _entityVisible;
			}

			if (!transform) return;
			update_transform();
			if (_modelDirty)
			{
				_modelDirty = false;
				fetch_model();
			}

			update_bones();
			entity.renderCollection.renderPos = transform.position;
			draw_modifiers();
		}

		void IAuxiliary.Exit()
		{
			OnExit();
			entity = null;
		}

		protected virtual void OnEnter()
		{
		}

		protected virtual void OnTick()
		{
		}

		/// <summary>
		/// Hands the model back when clearObjectAsDisposed is set.
		/// </summary>
		protected virtual void OnExit()
		{
			if (clearObjectAsDisposed && model)
			{
				GameObjectPool.Back(model);
			}

			model = null;
			transform = null;
			_modifiers = null;
		}

		/// <summary>
		/// Called when the model or its parts change; bones and modifiers are gathered again on the
		/// next tick.
		/// </summary>
		protected void OnModelChanged()
		{
			_modelDirty = true;
		}

		/// <summary>
		/// Turns the model's renderers on or off as the renderer's visibility changes.
		/// </summary>
		protected virtual void SetRenderEnable(bool val)
		{
		}

		private void fetch_model()
		{
			// A new list makes the bone collection drop the map of the old model.
			_bones = new List<FbxBone_Dll>(model.GetComponentsInChildren<FbxBone_Dll>());
			_modifiers = model.GetComponentsInChildren<IRendererModifier>();
			foreach (var m in _modifiers)
			{
				m.SetEntity(entity);
			}
		}

		private void update_bones()
		{
			var bc = entity.boneCollection;
			bc.Update(_bones);
			bc.main = new BoneSlot
			{
				position = transform.position,
				rotate = transform.rotation,
				scale = transform.lossyScale,
				offset = Vector3.zero,
				listPostition = -1
			};
		}

		private void update_transform()
		{
			transform.position = entity.position;
			var rot = entity.rotate;
			if (supportAngle != 0)
			{
				var v = rot.eulerAngles;
				v.y = VectorMath.LimitAngle(v.y, supportAngle, angleOffset);
				rot = Quaternion.Euler(v);
			}

			if (faceCamera)
			{
				rot = SceneCenter.cameraRotate * Quaternion.Euler(0, faceCameraOffsetY, 0) * rot;
			}

			transform.rotation = rot;
			var scale = Vector3.one * entity.scale;
			if (mirror)
			{
				var angle = Mathf.Repeat(entity.rotate.eulerAngles.y, 360);
				// Within the mirror sector around the world left, the model is flipped along z.
				if (Vector3.Angle(Vector3.left, VectorMath.Rotate(Vector3.forward, angle)) < mirrorSector * 0.5f)
				{
					scale.z = -scale.z;
				}
			}

			transform.localScale = scale;
		}

		/// <summary>
		/// Focus is the host's focus target, selection the entity under the mouse.
		/// </summary>
		private void draw_modifiers()
		{
			if (_modifiers == null || _modifiers.Length == 0) return;
			var host = SceneCenter.followTarget as IModelEntity;
			var focus = host != null && host.targets.Get(TargetType.HostFocus) == entity;
			var selected = EntityManager.entityUnderMouse == entity;
			foreach (var m in _modifiers)
			{
				m.Draw(this, focus, selected);
			}
		}
	}
}
