/*
 * Hosts a pooled model for a UI scene space under a child transform created when first needed, and
 * drives the IPortraitAct components on the same object. Assigning a different prefab and enabling
 * the object both call UpdateModel. EnsureContent creates the "space content" child on this
 * object's layer, with hide flags that keep it out of saved scenes and builds, and caches the
 * IPortraitAct list. Play starts every action with the model and content. OnDisable returns the
 * model to GameObjectPool, stops the cached actions and clears the cache so it is fetched again.
 * OnValidate reapplies offset to renderCamera through Perspective_LH.
 */
using pure.utils.memory;
using UnityEngine;
using pure.utils.mathTools;

namespace game.ui
{
	public abstract partial class UISceneSpace_Dll : MonoBehaviour
	{
		public enum SpaceType
		{
			Static,
			Main
		}
		
		[SerializeField]
		private GameObject _portrait;
		
		public bool playOnAwake;
		
		public Camera renderCamera;
		
		public Vector2 offset;
		
		public UISceneSpace_Dll.SpaceType type;
		
		private Transform _content;
		
		private GameObject _model;
		
		private IPortraitAct[] _actions;
		
		public GameObject prefab
		{
			get
			{
				return this._portrait;
			}
			set
			{
				if (this._portrait != value)
				{
					this._portrait = value;
					this.UpdateModel();
				}
			}
		}
		
		protected void OnEnable()
		{
			this.UpdateModel();
		}
		
		private void EnsureContent()
		{
			if (!this._content)
			{
				GameObject gameObject = new GameObject("space content");
				gameObject.layer = base.gameObject.layer;
				gameObject.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
				this._content = gameObject.transform;
				this._content.SetParent(base.transform, false);
			}
			if (this._actions == null)
			{
				this._actions = base.GetComponents<IPortraitAct>();
			}
		}
		
		public void Play()
		{
			if (this._model)
			{
				IPortraitAct[] components = base.GetComponents<IPortraitAct>();
				for (int i = 0; i < components.Length; i++)
				{
					components[i].StartAction(this._model, this._content);
				}
			}
		}
		
		private void ClearChildren()
		{
			if (this._model)
			{
				GameObjectPool.Back(this._model);
			}
			this._model = null;
		}
		
		protected void OnDisable()
		{
			this.ClearChildren();
			if (this._actions != null)
			{
				for (int i = 0; i < this._actions.Length; i++)
				{
					this._actions[i].StopAction();
				}
				this._actions = null;
			}
		}
		
		private void UpdateOffset()
		{
			if (this.renderCamera)
			{
				Perspective_LH.Offset(this.renderCamera, this.offset);
			}
		}
		
		protected void OnValidate()
		{
			this.UpdateOffset();
		}
	}
}
