namespace pure.utils
{
    /// <summary>
    /// An operator of one operand, such as a function call or a sign.
    /// </summary>
    internal abstract class Opt_Unary : Operator
    {
        internal abstract Operand caculate(Operand a);
    }
}
