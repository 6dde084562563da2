/*
 * A two-value switch between full and simple attack info.
 */
namespace game.ai.machine.vo
{
    public enum AttackVoInfoType
    {
        FullInfo,
        SimpleInfo
    }
}
