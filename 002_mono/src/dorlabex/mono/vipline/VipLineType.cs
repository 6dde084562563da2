/*
 * Holds one const string identifier, "vip_line", for a VIP line function.
 */
namespace dorlabex.mono.vipline
{
    public static class VipLineType
    {
        public const string VipLine_FUNC_SINGLE = "vip_line";
    }
}
