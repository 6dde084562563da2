/*
 * Unary absolute value, e.g. abs(-3) gives 3; calc pops one operand and pushes the NUMBER operand
 * returned here.
 */
using System;

namespace pure.utils
{
    //绝对值函数
    internal class Opt_Abs : Opt_Unary
    {
        /// <summary>
        /// 15, shared by the named functions, binds tighter than ng (18), '*' (20) and '+' (25).
        /// </summary>
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Abs; }
        }

        internal override Operator Create()
        {
            return new Opt_Abs();
        }

        internal override Operand caculate(Operand a)
        {
            return new Operand
            {
                name = Formular.debug ? ("Abs(" + a.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Abs(a.figure)
            };
        }
    }
}
