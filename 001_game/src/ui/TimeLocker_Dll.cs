/*
 * Clickable that runs the base enable logic and then always throws, so it cannot be enabled
 * normally.
 */
using System;
using pure.ui;

namespace game.ui
{
    /// <summary>
    /// 按钮倒计时控件
    /// </summary>
    public abstract class TimeLocker_Dll : PClickable_Dll
    {

        protected override void OnEnable()
        {
            base.OnEnable();
            throw new Exception("TimeLocker_Dll is Obsolute");
        }
    }
}
