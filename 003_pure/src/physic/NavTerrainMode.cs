/*
 * Byte flag values for terrain modes. TEAM_SAFE is 3, so its bits cover both BLOCK (1) and SAFE
 * (2).
 */
namespace pure.physic
{
    public class NavTerrainMode
    {
        public const byte NONE      = 0;
        public const byte BLOCK     = 1;
        public const byte SAFE      = 1 << 1;
        public const byte TEAM_SAFE = 3; //包含SAFE = 1 << 1
    }
}
