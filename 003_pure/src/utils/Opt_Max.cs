/*
 * Two-argument maximum written max(a,b); calc steps over the comma, and this operator pops both
 * values.
 */
using System;

namespace pure.utils
{
    //取最大值函数
    internal class Opt_Max : Opt_Binary
    {
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Max; }
        }

        internal override Operator Create()
        {
            return new Opt_Max();
        }

        /// <summary>
        /// Math.Max returns NaN if either input is NaN; max(2,5) is 5.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? ("Max(" + a.name + "," + b.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Max(a.figure, b.figure)
            };
        }
    }
}
