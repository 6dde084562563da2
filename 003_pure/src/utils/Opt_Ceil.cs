/*
 * Unary ceiling, rounding toward positive infinity: ceil(1.2) is 2 and ceil(-1.5) is -1.
 */
using System;

namespace pure.utils
{
    //取上整函数
    internal class Opt_Ceil : Opt_Unary
    {
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Ceil; }
        }

        internal override Operator Create()
        {
            return new Opt_Ceil();
        }

        /// <summary>
        /// Reads figure only, so a boolean operand counts as its figure; the result is NUMBER.
        /// </summary>
        internal override Operand caculate(Operand a)
        {
            return new Operand
            {
                name = Formular.debug ? ("Ceil(" + a.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Ceiling(a.figure)
            };
        }
    }
}
