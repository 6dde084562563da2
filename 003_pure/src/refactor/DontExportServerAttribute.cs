using System;

namespace pure.refactor
{
    /// <summary>  禁止输出player module 给服务器 </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Enum | AttributeTargets.Class)]
    public sealed class DontExportServerAttribute : Attribute
    {
    }
}
