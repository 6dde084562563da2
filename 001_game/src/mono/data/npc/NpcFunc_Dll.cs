/*
 * Defines the base component for an NPC's extra function. Subclasses report a funcType from
 * NpcFunc_Type and extend ToJson with their own fields, while the base writes the common header
 * and, for server usage, the name, background and body flag. AddLabel is the runtime side: it
 * attaches a module-limited head label, optionally decorated with Lua, to the NPC's model entity.
 */
using game.ai.entity;
using pure.assetdb;
using pure.refactor;
using pure.ui;
using pure.utils.dlltools;
using pure.utils.json;
using UnityEngine;
using XLua;

namespace game.mono.data.npc
{
    /// <summary>
    /// NPC额外功能定义
    /// </summary>
    public abstract class NpcFuncData : MonoBehaviour, IJsonable
    {
        [PropertyDescriptor("头顶 Icon")]
        public GameObject headIcon;
        
        [AssetPtr(extensions = new []{"lua"}, ignorable = true)]
        public AssetPtr labelLua;

        public abstract int funcType { get; }

        [BlackList]
        public virtual JsonDataUsage jsonUsage => JsonDataUsage.ClientSide;

        /// <summary>
        /// Non-editor usages get only monoType, funcType and moduleId. funcName, background and
        /// useBody are written for JsonDataUsage.ServerSide only.
        /// </summary>
        [BlackList]
        public virtual JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = new JsonObject();
            // The attribute is read from the concrete type only, not inherited ones; without it
            // monoType is omitted.
            var _mda = get_attribute<MonoDllAttribute>();
            if (_mda != null)
            {
                _ret["monoType"] = _mda.name;
            }
            _ret["funcType"] = funcType;
            _ret["moduleId"] = moduleId;
            if (usage != JsonDataUsage.ServerSide)
            {
                return _ret;
            }
            // Casting the int to NpcFunc and calling ToString gives the enum member's name, or the
            // plain number if no member has that value.
            _ret["funcName"] = ((NpcFunc) funcType).ToString();
            if (useBackground)
            {
                CheckAssetPtr(background, "背景图");
                _ret["background"] = background.file;
            }

            if (useBody)
            {
                _ret["useBody"] = useBody;
            }
            
            return _ret;
        }

        public virtual bool useBody => false;

        /// <summary>
        /// Types below 100 plus GENERIC get a background: SHOP 0, FORGE 7 and RANDOM_SHOP 8
        /// qualify, while BUILDING 100 and PANEL 199 do not.
        /// </summary>
        public virtual bool useBackground => funcType < 100 || funcType == NpcFunc_Type.GENERIC;
        
        [ExcelAttribute("Module", label = "模块开放 ID")]
        public int moduleId = -1;

        [BlackList]
        [AssetPtr(typeof(OversizeSprite_Dll), ignorable = true)]
        public AssetPtr background = new AssetPtr();
        
        [BlackList]
        public virtual bool CheckError()
        {
            // False means no error; subclasses override this to report configuration problems.
            return false;
        }

        protected void CheckAssetPtr(AssetPtr asset, string field)
        {
        }
        
        private T get_attribute<T>()
        {
            // Returns the first attribute of type T declared directly on the runtime type, or
            // default(T), which is null for attribute classes, when there is none.
            var _atts = GetType().GetCustomAttributes(typeof(T), false);
            for (int i = 0; i < _atts.Length; ++i)
            {
                if (_atts[i] is T)
                {
                    return (T) _atts[i];
                }
            }
            return default(T);
        }

        public virtual void AddLabel(IModelEntity en)
        {
            // No head icon means no label at all, even if labelLua is set.
            if (headIcon)
            {
                var label = new ModuleLimiteLabel(headIcon, moduleId);
                en.Attach(label);
                // The Lua text is obtained through AssetPtr's explicit string conversion; an empty
                // result attaches the plain label without decoration.
                string _luacontent = (string) labelLua;
                if (!string.IsNullOrEmpty(_luacontent))
                {
                    label.Add(new LabelDeco_Lua(_luacontent));
                }
            }
        }
    }
    
    /// <summary>
    /// Function type ids written to JSON as funcType and cast to NpcFunc for funcName; their ranges
    /// also decide useBackground.
    /// </summary>
    public class NpcFunc_Type
    {
        public const int SHOP = 0;

        /// <summary>
        /// NPC功能面板
        /// </summary>
        public const int PANEL = 199;
        
        /// <summary>
        /// 建筑商
        /// </summary>
        public const int BUILDING = 100;
        
        /// <summary>
        /// 建筑商
        /// </summary>
        public const int BUILDINGDEF = 300;

        /// <summary>
        /// 兑换商店
        /// </summary>
        public const int EXCHANGE_SHOP = 120;
        
        /// <summary>
        /// 进入大地图
        /// </summary>
        public const int FIELD_ENTRANCE = 1000;

        /// <summary>
        /// 魔法阵
        /// </summary>
        public const int MAGIC_BOX = 3000;

        /// <summary>
        /// 鬼都锻造
        /// </summary>
        public const int FORGE = 7;

        /// <summary>
        /// 魔法小铺
        /// </summary>
        public const int RANDOM_SHOP = 8;
        
        /// <summary>
        /// 衍生物功能
        /// </summary>
        public const int GENERIC = 600;
        
        /// <summary>
        /// 一次性购买商品
        /// </summary>
        public const int EVENT_MERCHANDIZE = 4000;
    }
}
