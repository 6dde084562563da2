/*
 * Exposes MD5 hashing to Lua for strings and byte arrays, and both methods hand their input
 * straight to FileHash.ComputeMD5.
 */
using pure.lua;
using XLua;

namespace pure.utils.fileTools {
[LuaCallCSharp][LuaNameSpace]
public static class Encruption {
	[LuaNameSpace]
	public static string Md5 (string str) { return FileHash.ComputeMD5 (str); }

	[LuaNameSpace]
	public static string Md5Bytes (byte[] str) { return FileHash.ComputeMD5 (str); }
}
}
