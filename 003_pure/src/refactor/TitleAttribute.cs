/*
 * Field attribute for an inspector heading whose HTML color string is converted once, at
 * construction, by ColorUtils.Html2Color.
 */
using System;
using UnityEngine;

using pure.utils.color;
/**@
 * 在Inspector上显示一个标题
 * 用以对字段进行归类 美化Inspector
 */

namespace pure.refactor
{
	[AttributeUsage(AttributeTargets.Field)]
	public class TitleAttribute : PropertyAttribute
	{
        public readonly string title;
        public Color color;
        public TitleAttribute(string name, string c = "#0000000")
        {
            this.title  = name;
            this.color  = ColorUtils.Html2Color(c);
        }
	}
}
