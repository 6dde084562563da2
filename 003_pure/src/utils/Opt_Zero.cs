namespace pure.utils
{
    /// <summary>
    /// An operator without operands, such as random().
    /// </summary>
    internal abstract class Opt_Zero : Operator
    {
        internal abstract Operand caculate();
    }
}
