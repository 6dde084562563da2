/*
 * Base for two-operand operators; calc pops b, then a, so a is the operand written first.
 */
namespace pure.utils
{
    internal abstract class Opt_Binary : Operator
    {
        internal abstract Operand caculate(Operand a, Operand b);
    }
}
