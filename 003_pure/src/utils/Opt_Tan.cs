/*
 * Formula operator of one operand that yields its tangent, with priorty 15 like the other
 * functions.
 */
using System;

namespace pure.utils
{
    //tangent
    internal class Opt_Tan : Opt_Unary
    {
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Tan; }
        }

        internal override Operator Create()
        {
            return new Opt_Tan();
        }

        /// <summary>
        /// The operand is in radians; near odd multiples of π/2, such as 1.5708, the result grows
        /// very large.
        /// </summary>
        internal override Operand caculate(Operand a)
        {
            return new Operand
            {
                name = Formular.debug ? ("Tan(" + a.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Tan(a.figure)
            };
        }
    }
}
