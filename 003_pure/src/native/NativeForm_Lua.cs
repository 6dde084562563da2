/*
 * Wraps a Lua table as a native request form. The table is converted to JSON, the "method" field
 * is read from it, and the optional Lua callback decides the form type. Send stamps the guid into
 * both the JSON and the Lua table. Replies are converted back to Lua tables and passed to the
 * callback along with the original table.
 */
using pure.utils.json;
using XLua;

namespace pure.native
{
    public class NativeForm_Lua : NativeForm
    {
        private JsonNode _form;
        private readonly LuaFunction _call;
        private readonly LuaTable _self;

        public override NativeFormType formType { get; }

        public override string method { get; }

        public NativeForm_Lua(LuaTable d)
            : this(d, null)
        {
        }

        public NativeForm_Lua(LuaTable d, LuaFunction call)
        {
            _self = d;
            if (_self.TryGet("multi", out bool m))
            {
                multi = m;
            }

            _form = d.ToJson();
            method = (string) _form["method"];
            _call = call;
            // A form with a Lua callback is a Get and expects data back. A form without one is a
            // fire-and-forget Call.
            formType = _call != null ? NativeFormType.Get : NativeFormType.Call;
        }

        public override bool multi { get; }

        public override void Send()
        {
            // guid must be assigned before Send. It is written to the Lua table too, so Lua code
            // can later identify or cancel this form.
            _form.Add("guid", guid);
            _self.Set("guid", guid);
            NativeManager.CallOrSimulate(_form);
        }

        public override void OnReply(JsonNode o)
        {
            // A single form is done with its reply; a multi form keeps receiving until it is deleted.
            if (!multi)
            {
                isDone = true;
            }

            if (_call != null)
            {
                LuaTable t = o.ToLua(_call.luaEnv);
                _call.Action(_self, t);
            }
        }
    }
}
