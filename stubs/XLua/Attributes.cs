// Stands in for XLua's core: the attributes the code puts on its types and members. XLua's generator reads
// them; at run time only BlackList matters (a blacklisted member is not reached by reflection).
using System;

namespace XLua
{
    public enum GenFlag
    {
        No = 0,
    }

    public enum OptimizeFlag
    {
        Default = 0,
        None = 1,
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public GenFlag Flag { get; }

        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No)
        {
            Flag = flag;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class CSharpCallLuaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class BlackListAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class GCOptimizeAttribute : Attribute
    {
        public OptimizeFlag Flag { get; }

        public GCOptimizeAttribute(OptimizeFlag flag = OptimizeFlag.Default)
        {
            Flag = flag;
        }
    }

    /// <summary>Marks a static method handed to native code as a callback (needed ahead-of-time on device).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
