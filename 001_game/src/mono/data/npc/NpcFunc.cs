/*
 * Identifies NPC functions such as shops, repair, forging, dress-room variants, panels and
 * modules. Every member has an explicit number, so stored values stay stable when members are
 * added. The numbers fall into bands: 0 to 19 for individual services, then hundreds and thousands
 * for larger features.
 */
using System.ComponentModel;
namespace game.mono.data.npc {

    public enum NpcFunc {
        [Description("商城")]
        Shop = 0,
        [Description("出售")]
        Sell = 1,
        [Description("修理")]
        Repair = 2,
        [Description("悬赏榜")]
        BBWanted = 3,
        [Description("委托榜")]
        BBDelegate = 4,
        [Description("强化")]
        Enhance = 5,
        [Description("分解")]
        Resolve = 6,
        [Description("锻造")]
        Forge = 7,
        [Description("未定商店")]
        RandomShop = 8,
        [Description("信物")]
        Token = 9,
        [Description("宠物")]
        Bet = 10,
        [Description("装备幻化")]
        PropPhantom = 11,

        /// <summary>
        /// The Assistant and DressRoom members, numbered 12 to 18, carry no Description attribute,
        /// unlike their neighbours.
        /// </summary>
        AssistantAll = 12,
        AssistantFight = 13,
        AssistantField = 14,

        DressRoomPhantom = 15,
        DressRoomHelmet = 16,
        DressRoomWing = 17,
        DressRoomFashion = 18,

        [Description("装备洗练")]
        PropWash = 19,

        /// <summary>
        /// Numbering jumps to 100, leaving 20 to 99 unassigned.
        /// </summary>
        [Description("建筑升级")]
        Building = 100,
        [Description("重复随机奖励")]
        RepeatReward = 110,
        [Description("兑换商店")]
        ExchangeShop = 120,
        [Description("心法面板")]
        MindPower = 130,

        [Description("面板设置")]
        Panel = 199,
        [Description("太一盘")]
        Station = 200,

        [Description("建筑定义")]
        BuildingDef = 300,
        [Description("成就")]
        Achievement = 500,
        [Description("通用模块")]
        Generic = 600,
        [Description("副本列表面板")]
        Fields = 1000,
        [Description("封魔盘")]
        FengMoPan = 2000,
        [Description("神奇宝箱")]
        MagicBox = 3000,
        [Description("随机掉落商品")]
        EventMerchandize = 4000,
    }
}
