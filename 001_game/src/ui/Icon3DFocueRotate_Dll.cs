/*
 * Spins a 3D icon about its vertical axis while it is focused or switched on by value. It turns
 * the setting's axis node when the icon has one, and the rendered object otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using pure.refactor;
using pure.ui;


namespace game.ui
{
    public class Icon3DFocueRotate_Dll : UIBehaviour, IFocusEffect, IValueField<bool>
	{
		public Icon3D_Dll icon;

		public float speed = 0.5f;

		[SerializeField]
		private bool _rotate;

		void IFocusEffect.OnSelect(bool val)
		{
			_rotate = val;
		}

		void IValueField<bool>.SetValue(bool val)
		{
			_rotate = val;
		}

		bool IValueField<bool>.GetValue()
		{
			return _rotate;
		}

		private void update_rotate(GameObject go)
		{
			if (!go)
				return;

			var trans = go.transform;
			// Switching off, or a speed under 0.0001 in magnitude, snaps the node back to its rest
			// rotation instead of leaving it mid-turn.
			if (!_rotate || Mathf.Abs(speed) < 0.0001f)
			{
				//旋转归位
				trans.localRotation = Quaternion.identity;
				return;
			}

			// The step is speed degrees each frame, not scaled by frame time.
			trans.localEulerAngles -= Vector3.up * speed;
		}

		protected void Update()
		{
			if (icon)
			{
				var setting = icon.setting;
				if (!setting || !setting.axis)
				{
					update_rotate(icon.renderTarget);
				}
				else
				{
					update_rotate(setting.axis);
				} 
			}
		}
	}
}
