/*
 * Dialog tree nodes, each registered under a tree tag, turn themselves into Lua tables for the
 * script side. The root node returns an array that holds one entry per child. A group node copies
 * its own fields and nests its children's tables under "children". Content and button nodes are
 * leaves that each emit a table tagged with a "cmd" string, and their optional fields are left out
 * when they are empty.
 */
using pure.database;
using pure.database.tree;
using pure.ticker;
using XLua;
using pure.lua;

namespace game.ai.dialog
{
    [TreeAttribute("dialog:group")]
    public sealed class Dialog_Group : DialogBase
    {
        public int langKey;
        public int nodeType;
        public float weight;

        /// <summary>
        /// Children are packed into a 1-based Lua array, and null results are skipped. The index
        /// only moves on for non-null entries, so child results A, null, B become children[1]=A and
        /// children[2]=B with no gap.
        /// </summary>
        public override LuaTable ToLua()
        {
            var ret = LuaManager.NewTable();
            ret.Set("langKey", langKey);
            ret.Set("nodeType", nodeType);
            ret.Set("weight", weight);

            var children = LuaManager.NewTable();
            var count = 1;
            for (var i = 0; i < numChildren; i++)
            {
                var v = GetChildAt(i).ToLua();
                if (v != null)
                {
                    children.Set(count, v);
                    count++;
                }
            }

            ret.Set("children", children);

            return ret;
        }
    }

    [TreeAttribute("dialog:content")]
    public sealed class Dialog_Content : DialogBase
    {
        public int langKey;
        public string audio;
        public int heroId;
        public bool drawIcon;
        public string icon;
        public string nameIcon;
        public bool forHost = false;

        public override LuaTable ToLua()
        {
            var ret = LuaManager.NewTable();
            ret.Set("cmd", "content");
            ret.Set("langKey", langKey);
            ret.Set("forHost", forHost);
            if (!string.IsNullOrEmpty(icon))
            {
                ret.Set("icon", icon);
            }
            if (!string.IsNullOrEmpty(nameIcon))
            {
                ret.Set("nameIcon", nameIcon);
            }
            // A heroId of -1 is treated as "no hero", and the key is left out, so Lua reads it as
            // nil.
            if (heroId != -1)
            {
                ret.Set("heroId", heroId);
            }
            if (!string.IsNullOrEmpty(audio))
            {
                // Only the file name part of the audio path goes to Lua, not the full path.
                ret.Set("audio", pure.utils.fileTools.FileTools.GetFileName(audio));
            }
            return ret;
        }
    }
    [TreeAttribute("dialog:button")]
    public sealed class Dialog_Button : DialogBase
    {
        public game.ai.scenetree.SpeakPhase phase;
        public string style;
        public override LuaTable ToLua()
        {
            var ret = LuaManager.NewTable();
            ret.Set("phase", (int)phase);
            // An empty style is left out of the table, so Lua sees it as nil.
            if (!string.IsNullOrEmpty(style))
                ret.Set("style", style);
            ret.Set("cmd", "button");
            return ret;
        }
    }

    public abstract class DialogBase : RuntimeTreeArray<DialogBase>
    {
        public abstract LuaTable ToLua();
        public bool enabled = true;
    }

    [TreeAttribute("dialog:root")]
    public sealed class DialogRoot : DialogBase
    {
        /// <summary>
        /// Each child goes at position i + 1 to match Lua's 1-based arrays, so child 0 becomes
        /// ret[1].
        /// </summary>
        public override LuaTable ToLua()
        {
            var ret = LuaManager.NewTable();
            for (var i = 0; i < numChildren; i++)
            {
                ret.Set(i + 1, GetChildAt(i).ToLua());
            }
            return ret;
        }
    }
}
