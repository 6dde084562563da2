/*
 * Parses a JSON string passed to Call and hands the result to NativeManager.OnReply.
 */
using pure.utils.json;
using UnityEngine;

namespace pure.native
{
    public abstract class NativeBridge_Dll : MonoBehaviour
    {
        public void Call(string arg)
        {
            NativeManager.OnReply(Json.Parse(arg));
        }
    }
}
