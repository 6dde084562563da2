/*
 * Formula operator of one operand that yields its sine, with priorty 15 like the other functions.
 */
using System;

namespace pure.utils
{
    //sine
    internal class Opt_Sin : Opt_Unary
    {
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Sin; }
        }

        internal override Operator Create()
        {
            return new Opt_Sin();
        }

        /// <summary>
        /// The operand is in radians, so Sin(1.5708) is about 1; an infinite or NaN operand gives
        /// NaN.
        /// </summary>
        internal override Operand caculate(Operand a)
        {
            return new Operand
            {
                name = Formular.debug ? ("Sin(" + a.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Sin(a.figure)
            };
        }
    }
}
