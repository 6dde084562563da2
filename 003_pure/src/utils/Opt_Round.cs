/*
 * Formula operator of one operand that rounds it to a whole number, with priorty 15 like the other
 * functions.
 */
using System;

namespace pure.utils
{
    //round half away from zero
    internal class Opt_Round : Opt_Unary
    {
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Round; }
        }

        internal override Operator Create()
        {
            return new Opt_Round();
        }

        /// <summary>
        /// AwayFromZero sends halves outward: 2.5 gives 3 and -2.5 gives -3, where the default
        /// midpoint rounding would give 2 and -2.
        /// </summary>
        internal override Operand caculate(Operand a)
        {
            return new Operand
            {
                name = Formular.debug ? ("Round(" + a.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Round(a.figure, MidpointRounding.AwayFromZero)
            };
        }
    }
}
