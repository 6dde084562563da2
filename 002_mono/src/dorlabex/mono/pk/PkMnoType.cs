/*
 * Holds one const string identifier, "pk_single", for a PK function kind.
 */
namespace dorlabex.mono.pk
{
    public static class PkMnoType
    {
        public const string PK_FUNC_SINGLE = "pk_single";
    }
}
