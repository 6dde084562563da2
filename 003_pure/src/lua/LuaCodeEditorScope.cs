/*
 * Surrounds text written to a StringBuilder inside a using block with "--#if UNITY_EDITOR" and
 * "--#endif".
 */
using System;
using System.Text;

namespace pure.lua
{
    public struct LuaCodeEditorScope : IDisposable
    {
        StringBuilder _sb;
        public LuaCodeEditorScope(StringBuilder sb)
        {
            _sb = sb;
            _sb.AppendLine("--#if UNITY_EDITOR");
        }
        void IDisposable.Dispose()
        {
            if (_sb != null)
                _sb.AppendLine("--#endif");
        }
    }
}
