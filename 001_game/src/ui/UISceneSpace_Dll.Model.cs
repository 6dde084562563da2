using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
	public abstract partial class UISceneSpace_Dll
	{
		/// <summary>
		/// Puts a pooled instance of the prefab into the content holder, on this object's layer,
		/// in place of the old model; plays the actions on it when playOnAwake is set.
		/// </summary>
		private void UpdateModel()
		{
			this.ClearChildren();
			if (!this._portrait)
			{
				return;
			}
			this.EnsureContent();
			this._model = this._portrait.Get(LifeMode.SceneLife);
			this._model.transform.SetParent(this._content, false);
			this._model.transform.SetLayerRecusive(base.gameObject.layer);
			this.UpdateOffset();
			if (this.playOnAwake)
			{
				this.Play();
			}
		}
	}
}
