/*
 * Turns rich-text markup into display text plus a list of tag objects. Parse walks the input with
 * read_segment, which cuts it into plain runs and tag runs. Each tag run is matched by prefix
 * against the factories registered in parse_map, and a tag that accepts the run is kept. Anything
 * else is appended to the output as text, with its spaces made non-breaking. Parse, read_segment
 * and get_tag share static buffers, so one Parse call must finish before another starts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using pure.database;
using pure.ui;
using pure.utils.mathTools;

namespace game.ui
{
    public static class HtmlParser
    {
        /// <summary>
        /// Keys are tag prefixes including the '&lt;'. Add throws on a duplicate key, because
        /// Dictionary.Add does.
        /// </summary>
        private static readonly Dictionary<string, Func<ITextTag>> parse_map = new Dictionary<string, Func<ITextTag>>();
	    readonly static StringBuilder seq_stream = new StringBuilder();
	    private struct html_segement
	    {
		    public string str;
		    public bool tag;
	    }

	    static HtmlParser() {
		    Add<HrefTag>("<a");
		    Add<ColorTag>("<color");
		    Add<ImageTag>("<quad");
		    Add<MovieTag>("<movie");
		    Add<PrefabTag>("<prefab");

		    TextMeshProUtility.useFontAsset = null;
		    TextMeshProUtility.useTextAsset = null;
		    TextMeshProUtility.useInput	  = null;
		    TextMeshProUtility.useText = null;
	    }

	    public static void Add<T>(string reg) where T: ITextTag, new()
	    {
		    parse_map.Add(reg,() => new T() );
	    }

	    public static ITextTag GetITex(string reg)
	    {
		    Func<ITextTag> fun;
		    if (!parse_map.TryGetValue(reg, out fun))
			    return null;

		    return fun();
	    }

	    public static bool TryGet(string reg, out ITextTag tag)
	    {
		    Func<ITextTag> fun;
            if (parse_map.TryGetValue(reg, out fun))
            {
                tag = fun();
                return true;
            }
            tag = null;
		    return false;
	    }

	    /// <summary>
	    /// Unlike GetITex and TryGet, which need the exact key, this accepts any key that is a
	    /// prefix of the segment, so "&lt;color=red&gt;" matches "&lt;color".
	    /// </summary>
	    private static bool get_tag(string str,out ITextTag tag)
	    {
		    foreach(var kv in parse_map)
		    {
			    if(str.StartsWith(kv.Key))
			    {
				    tag = kv.Value();
				    return true;
			    }
		    }

		    tag = null;
		    return false;
	    }

	    /// <summary>
	    /// A segment that starts with '&lt;' keeps reading past the first '&gt;' until a '&gt;'
	    /// follows some '/', so "&lt;color=red&gt;x&lt;/color&gt;" comes out as one tag segment
	    /// holding the whole element. Plain text stops just before the next '&lt;'. If the input
	    /// ends before such a '&gt;', tag is false and the run is treated as text.
	    /// </summary>
	    private static void read_segment(string str, ref int ptr, out html_segement seg)
	    {
		    seg = new html_segement();
		    StringBuilder stream = seq_stream;
		    stream.Clear();

		    var tag = str[ptr] == '<';
		    bool tag_end = false;

		    bool seed_end = false;
		    while (ptr < str.Length)
		    {
			    var chr = str[ptr];

			    //普通字符到此为止，标签字符继续读取
			    if (!tag && chr == '<')
				    break;

			    ptr++;

			    //跳过回车符
			    if (chr == '\r')
				    continue;

			    stream.Append(chr);
			    if (!tag)
				    continue;

			    if (chr == '/')
				    tag_end = true;

			    if (chr == '>' && tag_end)
			    {
				    seed_end = true;
				    break;
			    }
		    }

		    seg.str = stream.ToString();
		    seg.tag = tag && seed_end;
	    }

	    internal static string ReplaceSpace(this string str)
	    {
		    return str.Replace(' ', '\u00A0');
	    }

        static readonly List<ITextTag> s_tags = new List<ITextTag>();
        static readonly StringBuilder s_stream= new StringBuilder();
	    public static string Parse(PRichText_Dll field,string str_in, out ITextTag[] tags)
	    {
		    if (string.IsNullOrEmpty(str_in))
		    {
			    tags = ZeroBuffer<ITextTag>.Buffer;
			    return string.Empty;
		    }
            
		    // index counts the characters of output text so far. Plain text adds its own length,
		    // and tags advance index themselves through their Parse. Example:
		    // "ab<color=red>x</color>c" gives "ab" (index 2), then the color element, then "c".
		    int ptr = 0;
            s_tags.Clear();
            s_stream.Clear();
		    int index = 0;
		    while (ptr < str_in.Length)
		    {
			    html_segement seg;

			    read_segment(str_in, ref ptr, out seg);

			    ITextTag tx = null;
			    if(seg.tag && get_tag(seg.str, out tx))
			    {
				    tx.SetHost(field);
				    // A tag whose Parse returns false is dropped, and its raw markup falls through
				    // to be written as text.
				    if(!tx.Parse(seg.str,ref index,s_stream))
				    {
					    tx = null;
				    }
			    }

			    //如果有标签对象则保留，否则不处理
			    if (tx != null)
			    {
				    s_tags.Add(tx);
				    continue;
			    }

			    //不是标签则直接添加到流中
			    string str = seg.str;
			    s_stream.Append(str.ReplaceSpace());
			    index += str.Length;
		    }

		    tags = s_tags.Count > 0 ? s_tags.ToArray() : ZeroBuffer<ITextTag>.Buffer;
		    // Carriage returns were already stripped in read_segment, so this turns every line
		    // break into a single "\r\n".
		    return s_stream.ToString().Replace("\n","\r\n");
	    }
    }
}
