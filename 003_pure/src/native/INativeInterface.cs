/*
 * Bridges to the platform side. It calls and invokes methods with JSON arguments, forwards Unity
 * logs with their context, reports whether it is valid, and returns an int network status.
 */
using pure.utils.json;
using UnityEngine;

namespace pure.native {
    public interface INativeInterface {
        void CallMethod(JsonNode form);
        void Log(string message, Object context, LogType type);
        bool IsValidate();
        object InvokeMethod(JsonNode arg);
        int GetNetStatus();
    }
}
