/*
 * Lets UI or Lua code drive a Unity Animator through string-keyed values. A single string fires a
 * trigger, and a key with a float or bool sets that parameter. Every setter does nothing while
 * _animator is unassigned. Every getter returns a fixed default and never reads the Animator.
 */
using UnityEngine;
using pure.ui;
using XLua;

namespace dorlabex.UI
{
    [LuaCallCSharp]
    public class AnimatorController : MonoBehaviour, IValueField<string>, IValueField<string, float>, IValueField<string, bool>
    {
        public Animator _animator;

        public void SetValue(string val)
        {
            if(_animator == null)
            {
                return;
            }
            _animator.SetTrigger(val);
        }

        public string GetValue()
        {
            return string.Empty;
        }

        public void SetValue(string key, float val)
        {
            if (_animator == null)
            {
                return;
            }
            _animator.SetFloat(key, val);
        }

        public float GetValue(string key)
        {
            return 0f;
        }

        public void SetValue(string key, bool val)
        {
            if (_animator == null)
            {
                return;
            }
            _animator.SetBool(key, val);
        }

        /// <summary>
        /// Implemented explicitly because it differs from the float GetValue(string) only by return
        /// type.
        /// </summary>
        bool IValueField<string, bool>.GetValue(string key)
        {
            return false;
        }
    }
}
