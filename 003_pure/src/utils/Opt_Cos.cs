/*
 * Unary cosine of an angle in radians, e.g. cos(0) is 1.
 */
using System;

namespace pure.utils
{
    //余弦函数
    internal class Opt_Cos : Opt_Unary
    {
        /// <summary>
        /// At 15, cos({a})*2 takes the cosine before multiplying.
        /// </summary>
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Cos; }
        }

        internal override Operator Create()
        {
            return new Opt_Cos();
        }

        internal override Operand caculate(Operand a)
        {
            return new Operand()
            {
                name = Formular.debug ? ("Cos(" + a.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Cos(a.figure)
            };
        }
    }
}
