/*
 * A native GET form for requestStart: Send passes the method and guid as JSON to the native side,
 * and OnReply keeps and parses the reply.
 */
using pure.native;
using pure.net;
using pure.utils.json;

namespace pure.assetdb {
    public class NativeForm_Prelogin : pure.native.NativeForm {
        public JsonNode response;

        public override NativeFormType formType {
            get { return NativeFormType.Get; }
        }

        public override string method {
            get { return "requestStart"; }
        }

        public override void Send() {
            var jo = new JsonObject();
            jo.Add("method", method);
            jo.Add("guid", guid);
            NativeManager.CallOrSimulate(jo);
        }

        public override void OnReply(JsonNode o) {
            response = o;
            RemoteAssetSite.ParseSkdInfo(o);

            // Set last, so code waiting on isDone sees the parsed info.
            isDone = true;
        }
    }
}
