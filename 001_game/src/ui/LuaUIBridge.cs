/*
 * Lays out a Lua array of rectangle tables, each with a width and height, inside a grid of fixed
 * width, growing the height until everything fits. Each table gets its packed x and y written
 * back, and the array is refilled from the packed area list. A false result means bad input or no
 * fit.
 */
using System.Collections.Generic;
using pure.lua;
using pure.utils.atlaspack;
using pure.utils.debug;
using XLua;

namespace game.ui
{
    [LuaNameSpace]
    [LuaCallCSharp]
    public static class LuaUIBridge
    {
        [LuaNameSpace]
        public static bool PackGrid(LuaTable src,int w,int method)
        {
            // A width of 0 falls back to 8.
            if (w == 0)
            {
                w = 8;
            }
            LuaTable[] l = src.Cast<LuaTable[]>();
            if (l == null)
            {
                return false;
            }
            var dic = new Dictionary<int,LuaTable>();
            var ti = new TextureArea[l.Length];
            for (var index = 0; index < l.Length; index++)
            {
                var u = l[index];
                // The hash code links each area back to its table after packing; two tables with
                // equal hashes end the call with false.
                var hash = u.GetHashCode();
                var t = new TextureArea
                {
                    width = u.Get<int>("width"), 
                    height = u.Get<int>("height"), 
                    id = hash, 
                };
                // An item wider than the grid can never fit, so the call fails before packing.
                if (t.width>w)
                {
                    GlobalLogger.Error($"grid [{index}.width = {t.width} oversize {w}]");
                    return false;
                }
                
                ti[index] = t;
                if (!dic.ContainsKey(hash))
                {
                    dic.Add(hash,u);   
                }
                else
                {
                    GlobalLogger.Error($"grid [{index} instance {hash} conflict]");
                    return false;
                }
            }

            // Height starts equal to the width and grows fourfold after each failed attempt (8,
            // 32, 128 with the default width), with every area reset to Nothing before the retry;
            // the call gives up after more than 100 retries.
            var h = w;
            using (var packer = new CppRectPack(w,h,0))
            {
                packer.method = (RectPackMethod)method;
                int count = 0;
                while (!packer.Pack(ti))
                {
                    h <<= 2;
                    packer.Reset(w, h);
                    for (int i = 0; i < ti.Length; i++)
                    {
                        ti[i].status = TextureArea.Status.Nothing;
                    }

                    if (count++>100)
                    {
                        GlobalLogger.Error($"retry over {count} times");
                        return false;
                    }
                }
            }

            for (int i = 0; i < ti.Length; i++)
            {
                if (!dic.TryGetValue(ti[i].id,out var src_item))
                {
                    return false;
                }
                src_item.Set("x",ti[i].x);
                src_item.Set("y",ti[i].y);
                // Lua arrays are 1-based, so area i is stored at index i+1.
                src.Set(i+1,src_item); 
            }
            return true;
        }
    }
}
