/*
 * Objects that build a JsonObject for a given usage. The usage flags mark client side, server side
 * or both.
 */
using System;

namespace pure.utils.json
{
    public interface IJsonable
    {
        JsonDataUsage jsonUsage { get; }
        JsonObject ToJson(JsonDataUsage usage);
    }

    [Flags]
    public enum JsonDataUsage
    {
        ClientSide = 0x1,
        ServerSide = 0x2,
    }
}
