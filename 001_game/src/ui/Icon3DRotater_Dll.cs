/*
 * Applies the same rotation as a modifier. Each Modify call on an Icon3D_Dll turns the target by
 * speed degrees about local Y while _rotate is set, or resets it when off.
 */
using UnityEngine;
using pure.refactor;
using pure.ui;

namespace game.ui
{
    /// <summary>
	/// 3d物体的旋转修改器
	/// </summary>
    public abstract class Icon3DRotater_Dll: IGraphic3DModifier, IValueField<bool>
	{
		[SerializeField]
		private bool _rotate;
		public float speed = 0.5f;

        private void update_rotate(GameObject go)
        {
            if (!go)
                return;

            var trans = go.transform;
            if (!_rotate || Mathf.Abs(speed) < 0.0001f)
            {
                //旋转归位
                trans.localRotation = Quaternion.identity;
                return;
            }

            // One step is taken per Modify call, so the turn rate follows how often the graphic is
            // modified.
            trans.localEulerAngles -= Vector3.up * speed;
        }

        void IGraphic3DModifier.Modify(Graphic3D g, GameObject m)
        {
            var icon = g as Icon3D_Dll;
            if (!icon || null == icon)
                return;

            //Icon3DSetting可控制是否能够旋转
            var setting = icon.setting;
            // When the setting forbids rotation, the node is left as it is, with no reset to
            // identity.
            if(setting && !setting.rotable)
                return;

            if (!setting || !setting.axis)
			{
				//直接对目标旋转
				update_rotate(m);
			}
			else
			{
				//基础配置文件指明应对哪个节点旋转
				update_rotate(setting.axis);
			} 
        }

		void IValueField<bool>.SetValue(bool val)	
		{
			_rotate = val;
		}

		bool IValueField<bool>.GetValue()
		{
			return _rotate;
		}
		
	}
}
