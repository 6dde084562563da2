/*
 * Routes native replies to their receivers. The form handler keeps pending forms in a map keyed by
 * guid and drops single-reply forms once they are answered. The delegate handler sends every reply
 * to one callback and ignores the forms added to it.
 */
using System.Collections.Generic;
using pure.utils.json;

namespace pure.native
{
    
    public abstract class NativeHandler
    {
        internal abstract void OnReply(JsonNode o);

        internal abstract void Add(NativeForm request);
    }
    
    internal class NativeHandler_FormResponse : NativeHandler
    {
        private Dictionary<int, NativeForm> _formMap = new Dictionary<int, NativeForm>();

        internal override void Add(NativeForm request)
        {
            // Dictionary.Add throws if a form with the same guid is still pending, so each guid
            // must be unique among open forms.
            _formMap.Add(request.guid, request);
        }

        internal override void OnReply(JsonNode o)
        {
            var n = (int) o["guid"];

            // A reply whose guid is unknown, for example one for a form that was already removed,
            // is silently ignored.
            if (!_formMap.TryGetValue(n, out var form)) return;

            form.OnReply(o);

            // Multi forms stay in the map and keep receiving replies until Remove is called with
            // their guid.
            if (!form.multi)
            {
                _formMap.Remove(n);
            }
        }

        internal void Remove(int guid)
        {
            _formMap.Remove(guid);
        }
    }
    
    internal class NativeHandler_Delegate : NativeHandler
    {
        private readonly System.Action<JsonNode> _call;

        internal NativeHandler_Delegate(System.Action<JsonNode> call)
        {
            _call = call;
        }

        /// <summary>
        /// No per-form state is needed here because every reply goes to the same delegate.
        /// </summary>
        internal override void Add(NativeForm request)
        {
        }

        internal override void OnReply(JsonNode o)
        {
            _call(o);
        }
    }
}
