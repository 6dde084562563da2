/*
 * StringBuilder helpers that open and close a conditional block; EnterDefine takes a whole
 * directive line and defaults to "--#if UNITY_EDITOR".
 */
using System.Text;

namespace pure.lua
{
    public static class LuadDefineExtenstion
    {
        public static void EnterDefine(this StringBuilder sb, string define = "")
        {
            if (string.IsNullOrEmpty(define))
            {
                define = "--#if UNITY_EDITOR";
            }
            sb.AppendLine(define);
        }


        public static void ExitDefine(this StringBuilder sb)
        {
            sb.AppendLine("--#endif");
        }
    }

}
