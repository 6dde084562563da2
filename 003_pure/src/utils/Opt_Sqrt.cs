/*
 * Formula operator of one operand that yields its square root, with priorty 15 like the other
 * functions.
 */
using System;

namespace pure.utils
{
    //square root
    internal class Opt_Sqrt : Opt_Unary
    {
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Sqrt; }
        }

        internal override Operator Create()
        {
            return new Opt_Sqrt();
        }

        /// <summary>
        /// A negative operand gives NaN, so Sqrt(-4) is NaN, not an error; Sqrt(9) is 3.
        /// </summary>
        internal override Operand caculate(Operand a)
        {
            return new Operand
            {
                name = Formular.debug ? ("Sqrt(" + a.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Sqrt(a.figure)
            };
        }
    }
}
