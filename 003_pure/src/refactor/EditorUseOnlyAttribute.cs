/*
 * Marker attribute with no data, for fields, properties, enums and classes.
 */
using System;

namespace pure.refactor
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Enum | AttributeTargets.Class)]
    public sealed class EditorUseOnlyAttribute : Attribute
    {
    }
}
