/*
 * Two-argument minimum written min(a,b), compiled to a b , min.
 */
using System;

namespace pure.utils
{
    //最小值函数
    internal class Opt_Min : Opt_Binary
    {
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Min; }
        }

        internal override Operator Create()
        {
            return new Opt_Min();
        }

        /// <summary>
        /// Math.Min returns NaN if either input is NaN; min(-1,3) is -1.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? ("Min(" + a.name + "," + b.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Min(a.figure, b.figure)
            };
        }
    }
}
