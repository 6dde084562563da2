/*
 * Implements the concrete NPC function kinds, each fixing its funcType from NpcFunc_Type and
 * appending its own settings to the JSON produced by NpcFuncData.ToJson. The base decides which
 * header is written for the given usage, while these subclasses add their fields for every usage.
 * Only the exchange shop validates data while serialising, and only the event merchandise type
 * replaces the base head label logic.
 */
using UnityEngine;
using game.ai.entity;
using pure.assetdb;
using pure.database;
using pure.refactor;
using pure.utils.debug;
using pure.utils.dlltools;
using pure.utils.json;
using XLua;

namespace game.mono.data.npc
{
    /// <summary>
    /// 军事基地类型
    /// </summary>
    public abstract class NpcFuncBuilding_Dll : NpcFuncData
    {
        /// <summary>
        /// BUILDING is 100, so the base useBackground is false and no background is written for
        /// this type.
        /// </summary>
        public override int funcType => NpcFunc_Type.BUILDING;

        public int type;

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            _ret["type"] = type;
            return _ret;
        }
    }

    /// <summary>
    /// 进入大地图类型
    /// </summary>
    public abstract class NpcFuncFieldEntrance_Dll : NpcFuncData
    {
        /// <summary>
        /// FIELD_ENTRANCE is 1000, above the background range, so no background is written for this
        /// type.
        /// </summary>
        public override int funcType => NpcFunc_Type.FIELD_ENTRANCE;

        public int type;

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            _ret["type"] = type;
            return _ret;
        }
    }



    /// <summary>
    /// 鬼都锻造
    /// </summary>
    public abstract class NpcFuncForge_Dll : NpcFuncData
    {
        /// <summary>
        /// FORGE is 7, below 100, so server-side JSON also carries the background file.
        /// </summary>
        public override int funcType => NpcFunc_Type.FORGE;

        public int group;

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            _ret["group"] = group;
            return _ret;
        }
    }

    /// <summary>
    /// 随机商店
    /// </summary>
    public abstract class NpcFuncRandomShop_Dll : NpcFuncData
    {
        /// <summary>
        /// RANDOM_SHOP is 8 and SHOP below is 0, both under 100, so these shops get a background
        /// file in server-side JSON.
        /// </summary>
        public override int funcType => NpcFunc_Type.RANDOM_SHOP;

        public int group;

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            _ret["group"] = group;
            return _ret;
        }
    }

    /// <summary>
    /// NPC商店
    /// </summary>
    public abstract class NpcFuncShop_Dll : NpcFuncData
    {
        public override int funcType => NpcFunc_Type.SHOP;

        public int group;

        public int observeMode;

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            _ret["group"] = group;
            _ret["observeMode"] = observeMode;
            return _ret;
        }
    }

    /// <summary>
    /// NPC兑换商店
    /// </summary>
    public abstract class NpcFuncExchangeShop_Dll : NpcFuncData
    {
        public override int funcType => NpcFunc_Type.EXCHANGE_SHOP;

        [ExcelAttribute("Loot")]
        public int lootId = -1;

        public string panel;

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            _ret["lootId"] = lootId;
            // An empty or null panel name leaves the key out.
            if (!string.IsNullOrEmpty(panel))
            {
                _ret["panel"] = panel;
            }

            // The loot id is checked against the Loot table after the JSON is built; a missing
            // entry is only logged with the scene name, and the JSON is still returned.
            var _data = DataManager.SelectOne<int>("Loot", lootId);
            if (_data == null)
            {
                var _scene = gameObject.scene;
                Debug.LogError($"{_scene.name} {this}, lootId {lootId.ToString()} lost");
            }
            return _ret;
        }
    }
    
    /// <summary>
    /// 魔法盒子
    /// </summary>
    public abstract class NpcFuncMagicBox_Dll : NpcFuncData
    {
        public override int funcType => NpcFunc_Type.MAGIC_BOX;

        public game.mono.mono.Plot_Dll rebirth;
        public game.mono.mono.Plot_Dll call;
        public int type;
        
        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            _ret["type"] = type;
            // Both plot references must be assigned, since their plotId values are read
            // unconditionally.
            _ret["rebirth"] = rebirth.plotId;
            _ret["call"] = call.plotId;
            return _ret;
        }
    }

    public abstract class NpcFuncPanel_Dll : NpcFuncData
    {
        [AssetPtr(typeof(GameObject), "入口按钮样式", ignorable = true)]
        public AssetPtr asset = new AssetPtr();
        
        [AssetPtr(typeof(Sprite), "面板头设置")]
        public AssetPtr title = new AssetPtr();

        /// <summary>
        /// PANEL is 199, so no background is written; the button and title file paths are written
        /// for every usage.
        /// </summary>
        public override int funcType => NpcFunc_Type.PANEL;

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            _ret["button"] = this.asset.file;
            _ret["title"] = title.file;
            CheckAssetPtr(this.asset, "入口按钮样式");
            CheckAssetPtr(title, "面板头设置");
            return _ret;
        }
    }

    public abstract class NpcFuncBuildingDef_Dll : NpcFuncData
    {
        /// <summary>
        /// BUILDINGDEF is 300, so the base writes no background for this type.
        /// </summary>
        public override int funcType => NpcFunc_Type.BUILDINGDEF;
        
        [ExcelAttribute("Building")]
        public int buildingId;

        public int level;

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            JsonObject _ret = base.ToJson(usage);
            _ret["buildingId"] = buildingId;
            _ret["level"] = level;
            return _ret;
        }
    }

    public abstract class NpcFuncEventMerchandize_Dll : NpcFuncData
    {
        public NpcMerchandizeItem cost;

        public NpcMerchandizeItem reward;
        
        public override int funcType => NpcFunc_Type.EVENT_MERCHANDIZE;

        /// <summary>
        /// Replaces the base label: moduleId and labelLua are ignored, and a SimpleLabel with the
        /// fixed Lua decoration key is attached whenever a head icon is set.
        /// </summary>
        public override void AddLabel(IModelEntity en)
        {
            if (headIcon)
            {
                var label = new SimpleLabel(headIcon);
                en.Attach(label).Add(new LabelDeco_Lua("npclabel_eventmerchandize"));
            }
        }

        [BlackList]
        public override JsonObject ToJson(JsonDataUsage usage)
        {
            var _ret = base.ToJson(usage);
            // Cost and reward are serialised through NpcMerchandizeItem.ToJson, so both fields
            // must be assigned.
            _ret["cost"] = cost.ToJson();
            _ret["reward"] = reward.ToJson();
            return _ret;
        }
    }
}
