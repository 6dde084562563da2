/*
 * Loads the key/value text table for the current language and restores UI text from it, resolves
 * localized sprite, audio and oversize-sprite assets by name, and bridges to a Lua module for word
 * lookups. Init records the system language used by GetLangSetting and subscribes to asset manager
 * updates. Parse fills the shared text map and resets the per-type asset caches and the root
 * folder, so lookups made after a language switch see the new language. GetLangSetting picks the
 * language from the saved setting, SDK info, the system language, then the default. GetWord and
 * GetString lazily bind Lua functions, which CallLang drops before re-running the module's init.
 */
using System;
using System.Collections.Generic;
using XLua;
using UnityEngine;
using pure.lua;
using pure.utils.json;
using pure.ui;
using pure.database;
using pure.assetdb;
using pure.refactor.serialize;

namespace pure.lang
{
    public static class XLang
    {
        public const string DEFAULT = "en_us";
        public static string currentLang { get; private set; }
        const string DATA_ROOT = "Assets/Res/Lang";
        const string DEFAULT_ROOT = "Assets/Res/Lang/en_us";
        static string s_root;
        /// <summary>
        /// Folder of the current language's assets, built by swapping the language code into the
        /// default path, e.g. "pt_br" gives "Assets/Res/Lang/pt_br"; cached until Parse empties
        /// s_root.
        /// </summary>
        static string root
        {
            get
            {
                if (string.IsNullOrEmpty(s_root))
                    s_root = DEFAULT_ROOT.Replace("en_us", currentLang);
                return s_root;
            }
        }

        static readonly Dictionary<string, string> s_lang_map = new Dictionary<string, string>();
        /// <summary>
        /// Only codes listed in SHIPPED count; null or empty is rejected, which includes the empty
        /// result FromSystemLanguage gives for unmapped languages.
        /// </summary>
        static bool IsShipped(string lang)
        {
            if(string.IsNullOrEmpty(lang))
            {
                return false;
            }
            for(int i = 0;i < SHIPPED.Length;++i)
            {
                if(SHIPPED[i] == lang)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Per-asset-type cache: type picks the AssetDB sheet, and slot maps a key to its resolved
        /// file, or to the NULL marker when nothing matched.
        /// </summary>
        class CacheType
        {
            internal AssetType type;
            internal readonly Dictionary<string, string> slot = new Dictionary<string, string>();
        }

        /// <summary>
        /// Stored in place of a file to cache misses, so a key with no asset is not rescanned until
        /// Parse clears the slots.
        /// </summary>
        const string NULL = "__NULL_ERROR__";
        static readonly Dictionary<Type, CacheType> supports = new Dictionary<Type, CacheType>
        {
            { typeof(Sprite), new CacheType{type = AssetType.Sprite } },
            { typeof(AudioClip), new CacheType{type = AssetType.Audio } },
            { typeof(OversizeSprite_Dll), new CacheType{type = AssetType.UnityAsset } },
        };
        static LuaFunction get_word, get_func;
        static string s_lua_name = LUA_KEY;
        public const string LUA_KEY = "xlang";
        private static readonly string[] SHIPPED = new string[]{DEFAULT, "pt_br", "es_la"};
        private static string s_system_lang;
        private static string FromSystemLanguage(SystemLanguage v)
        {
            switch(v)
            {
                case SystemLanguage.Portuguese:return "pt_br";
                case SystemLanguage.Spanish:return "es_la";
                case SystemLanguage.English:return "en_us";
                default:return string.Empty;
            }
        }
        public static void Init()
        {
            s_system_lang = FromSystemLanguage(Application.systemLanguage);
            // Clearing the language makes the next Parse reload even when it is called with the
            // same language as before.
            AssetDB.onAssetManagerUpdate.AddListener(() => currentLang = string.Empty);   
        }

        public static void Parse(string language, byte[] bytes)
        {
            // The same language means the map is already loaded, so the bytes are ignored.
            if (currentLang == language)
                return;

            currentLang = language;
            s_lang_map.Clear();
            using (var stream = new ByteReader(bytes))
            {
                // The data is a flat sequence of string pairs, key then value, read until no bytes
                // remain; Dictionary.Add throws if a key repeats.
                while (stream.byteAvailable > 0)
                {
                    var k = stream.ReadString();
                    var v = stream.ReadString();
                    s_lang_map.Add(k, v);
                }
            }

            foreach (var o in supports.Values)
                o.slot.Clear();

            // Emptied so that root is recomputed from the new language on its next use.
            s_root = string.Empty;
        }

        public static void RestoreUI(Transform o)
        {
            var mult = o.GetComponent<MultiLangCollection_Dll>();
            if (!mult)
            {
                utils.debug.GlobalLogger.Warn(string.Format("{0} has no multi lang collection", o));
                return;
            }

            foreach (var com in mult.multiLangList)
            {
                var ele = com as ILangElement;
                // Only elements flagged multiLang are touched; keys absent from the map leave the
                // element's current content unchanged.
                if (ele != null && ele.multiLang)
                {
                    var key = ele.langKey;

                    if (s_lang_map.TryGetValue(key, out string value))
                        ele.Restore(value);
                }
            }
        }
        /// <summary>
        /// E.g. "pt_br" gives "Assets/Res/Lang/pt_br/data.bytes".
        /// </summary>
        public static string GetUIFile(string lang)
        {
            return DATA_ROOT + "/" + lang + "/" + "data.bytes";
        }
        public static string GetSenstivieFile(string lang)
        {
            return DATA_ROOT + "/" + lang + "/" + "sensitive_wordpool.bytes"; 
        }

        public static bool TryFind(string langKey, out string content)
        {
            return s_lang_map.TryGetValue(langKey, out content); 
        }

        public static string GetLangSetting()
        {
            // Priority is the saved setting, then the SDK-reported language, then the system
            // language, then DEFAULT; the "err" fallback fails the shipped check. E.g. with
            // nothing saved, no SDK info and a Spanish system, the result is "es_la".
            var local = LocalData.ReadString("lang", "err");
            if(IsShipped(local))
            {
                return local;
            }
            var sdkinfo = native.NativeManager.sdkInfo;
            if(sdkinfo != null && IsShipped((string)sdkinfo["lang"]))
            {
                return (string)sdkinfo["lang"];
            }
            if(IsShipped(s_system_lang))
            {
                return s_system_lang;
            }
            return DEFAULT;
        }

        public static bool FindSprite(this string file, out string url)
        {
            return find_asset<Sprite>(file, out url);
        }

        public static bool FindAudio(string file, out string url)
        {
            return find_asset<AudioClip>(file, out url);
        }

        public static bool FindOversize(this string file, out string url)
        {
            return find_asset<OversizeSprite_Dll>(file, out url);
        }

        static bool find_asset<T>(string key, out string url)
            where T : UnityEngine.Object
        {
            return find_assetdb<T>(key, out url);
        }

        /// <summary>
        /// Keys already starting with "Assets/" are returned as they are and are not cached; an
        /// unsupported T throws. Otherwise a cached slot answers, or the sheet is scanned by name:
        /// an entry under the current language root wins at once, else an entry under the zh_cn
        /// folder is kept as a fallback, else the miss is cached.
        /// </summary>
        static bool find_assetdb<T>(string key, out string url)
            where T : UnityEngine.Object
        {
            url = string.Empty;
            if (string.IsNullOrEmpty(key))
                return false;

            if (key.StartsWith("Assets/"))
            {
                url = key;
                return true;
            }

            if (!supports.TryGetValue(typeof(T), out var support))
                throw new Exception(string.Format("{0} is not support lang element", typeof(T)));

            if (support.slot.TryGetValue(key, out url))
                return url != NULL;

            var sheet = AssetDB.instance.Sheet(support.type);

            Asset first = null;

            foreach (var o in sheet)
            {
                if (o.name == key)
                {
                    var file = o.file;
                    if (file.StartsWith(root))
                    {
                        support.slot.Add(key, o.file);
                        url = o.file;
                        return true;
                    }
                    else if (file.StartsWith(DATA_ROOT + "/zh_cn"))
                        first = o;
                }
            }

            if (first != null)
            {
                support.slot.Add(key, first.file);
                url = first.file;
                return true;
            }

            support.slot.Add(key, NULL);
            return false;
        }

        static void ensure_enviorment()
        {
            // Both functions are fetched once from the module named by s_lua_name and reused until
            // CallLang clears them.
            if (get_word == null)
            {
                if (string.IsNullOrEmpty(s_lua_name))
                    s_lua_name = LUA_KEY;

                LuaManager.TryGet(s_lua_name, out var lua);
                get_word = lua.Get<LuaFunction>("getWord");
                get_func = lua.Get<LuaFunction>("get");
            }
        }

        public static void SetLua(string lua)
        {
            if (!string.IsNullOrEmpty(lua))
                s_lua_name = lua;
        }

        public static string GetWord(int key)
        {
            ensure_enviorment();
            return get_word.Func<int, string>(key);
        }

        public static string GetString(string key)
        {
            ensure_enviorment();
            return get_func.Func<string, string>(key);
        }

        /// <summary>
        /// Does nothing until a language is set. Clearing get_word and get_func makes the next
        /// GetWord or GetString refetch them after the module's init has run with the current
        /// language.
        /// </summary>
        public static void CallLang(this LuaEnv env)
        {
            if (!string.IsNullOrEmpty(currentLang))
            {
                var name = s_lua_name;
                if (string.IsNullOrEmpty(name))
                    name = LUA_KEY;

                get_func = null;
                get_word = null;
                env.Require<LuaTable>(name).Get<LuaFunction>("init").Action(currentLang);
            }
        }
    }
}
