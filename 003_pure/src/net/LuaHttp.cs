/*
 * Exposes HTTP calls to Lua scripts through XLua. Each method builds a request, hands it to the
 * shared asset loader, and in the completion callback calls the Lua function with a success flag
 * and a payload. The GET method and the JSON POST overload turn the parsed JsonNode into a
 * LuaTable. SendForm passes the raw response text instead.
 */
using XLua;
using pure.lua;
using pure.utils.json;

namespace pure.net
{
    [LuaCallCSharp]
    [LuaNameSpace]
    public static class LuaHttp
    {
        //get请求
        [LuaNameSpace]
        public static void Send(string url, LuaFunction call)
        {
            var req = new Req_Json{url=url};
            // The final true argument is passed through to the loader. The lambda runs only when
            // the loader finishes, so the Lua function is called later, not before Send returns.
            pure.assetdb.AssetDB.loader.Load<pure.utils.json.JsonNode, Req_Json>(req, resp =>{
                LuaTable table = null;
                pure.utils.json.JsonNode json = resp.asset;
                if(json != null){
                    table = json.ToLua();
                }
                // The flag is 1 when the request's result equals 0 and 0 otherwise. The table
                // stays null when the response produced no JSON node.
                call?.Action<int,LuaTable>(resp.result==0?1:0, table);
            }, true);
        }

        public static void  Send(string url, LuaTable form, LuaFunction call)
        {
            // The Lua table is converted to a JSON object and sent as a JSON body with the POST
            // method.
            var json = form.ToJson();//将LuaTable转为jsonObject对象，
            var req = new Req_Json{ url=url, method=HttpMethod.Post,
                formType=FormType.Json,
                form = json
            };
            // The Lua environment is taken from the form table, so the response table is built in
            // that same environment. The GET method has no table to take it from and calls ToLua
            // without one.
            var env = form.luaEnv;
            pure.assetdb.AssetDB.loader.Load<pure.utils.json.JsonNode, Req_Json>(req, resp =>{
                LuaTable table = null;
                pure.utils.json.JsonNode node = resp.asset;
                if(node != null){
                    table = node.ToLua(env);
                }
                call?.Action<int,LuaTable>(req.result==0?1:0, table);
            }, true);
        }

        //POST请求
        [LuaNameSpace]
        public static void SendForm(string url, LuaTable form ,LuaFunction call)
        {
            var json = form.ToJson(); //转换为jsonObject对象
            var req = new Req_String{ 
                url =url,
                method=HttpMethod.Post,
                formType = FormType.WWW,
                form = json
            };
            pure.assetdb.AssetDB.loader.Load<string, Req_String>(req, resp =>{
                call?.Action<int,string>(resp.result==0?1:0, resp.asset);
            }, true);
        }
    }

}
