/*
 * Extension that reads a type's script version from its attributes: ScriptAotAttribute wins when
 * present, then ScriptHotfixAttribute, otherwise 0.
 */
using System;
using System.Reflection;

namespace pure.assetdb
{
    public static class ScriptVersion
    {
        public const int AOT_VERSION = 1;

        public static int Version(this Type t)
        {
            var aot = t.GetCustomAttribute<ScriptAotAttribute>();
            if (aot != null)
            {
                return aot.version;
            }

            var hotfix = t.GetCustomAttribute<ScriptHotfixAttribute>();
            return hotfix?.version ?? 0;
        }
    }
}
