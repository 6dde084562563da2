/*
 * Unary floor, rounding toward negative infinity: floor(1.8) is 1 and floor(-1.5) is -2.
 */
using System;

namespace pure.utils
{
    //取下整函数
    internal class Opt_FLoor : Opt_Unary
    {
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Floor; }
        }

        internal override Operator Create()
        {
            return new Opt_FLoor();
        }

        /// <summary>
        /// Math.Floor keeps the result a double.
        /// </summary>
        internal override Operand caculate(Operand a)
        {
            return new Operand
            {
                name = Formular.debug ? ("Floor(" + a.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Floor(a.figure)
            };
        }
    }
}
