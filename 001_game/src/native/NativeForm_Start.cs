using pure.native;
using pure.utils.json;

namespace game.native
{
    /// <summary>
    /// Asks the host for its start information; the reply becomes NativeManager.sdkInfo and ends
    /// the form.
    /// </summary>
    public class NativeForm_Start : NativeForm
    {
        public override NativeFormType formType => NativeFormType.Get;
        public override string method => NativeMethod.REQUEST_START;
        public JsonNode response { get; private set; }

        public override void Send()
        {
            var o = new JsonObject();
            o.Add("method", method);
            o.Add("guid", guid);
            NativeManager.CallOrSimulate(o);
        }

        public override void OnReply(JsonNode o)
        {
            response = o;
            NativeManager.sdkInfo = o;
            isDone = true;
        }
    }
}
