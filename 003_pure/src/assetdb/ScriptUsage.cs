using System;

namespace pure.assetdb
{
    /// <summary>
    /// Which side a scripted node runs on.
    /// </summary>
    [Flags]
    public enum ScriptUsage
    {
        Client = 0x1,
        Server = 0x2,
        Both = Client | Server,
    }
}
