namespace pure.utils
{
    /// <summary>
    /// An operator of three operands: the condition "a ? b : c".
    /// </summary>
    internal abstract class Opt_Trianry : Operator
    {
        internal abstract Operand caculate(Operand a, Operand b, Operand c);
    }
}
