/*
 * Marks itself as server-side JSON data and writes its asset path plus a fixed monoType tag;
 * ToJson ignores the usage argument, so every call gives the same two keys.
 */
using pure.database;
using pure.refactor;
using pure.utils;
using pure.utils.json;
using UnityEngine;

namespace game.mono.ai
{
    [DisallowMultipleComponent]
    public abstract class ServerMachineAsset_Dll : MonoBehaviour, IJsonable
    {
        [Asset("machine")] public string fileURL = string.Empty;

        JsonDataUsage IJsonable.jsonUsage => JsonDataUsage.ServerSide;

        JsonObject IJsonable.ToJson(JsonDataUsage usage)
        {
            return new JsonObject()
            {
                ["fileURL"] = fileURL,
                ["monoType"] = "server_machine_asset",
            };
        }
    }
}
