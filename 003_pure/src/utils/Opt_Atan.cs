/*
 * Unary arctangent in radians, with results between -π/2 and π/2; atan(1) is about 0.785.
 */
using System;

namespace pure.utils
{
    //反正切函数
    internal class Opt_Atan : Opt_Unary
    {
        /// <summary>
        /// The longest-match lookup takes 'atan' whole before any shorter slice.
        /// </summary>
        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Atan; }
        }

        internal override Operator Create()
        {
            return new Opt_Atan();
        }

        internal override Operand caculate(Operand a)
        {
            return new Operand
            {
                name = Formular.debug ? ("Atan(" + a.name + ")") : string.Empty,
                type = OperandType.NUMBER,
                figure = Math.Atan(a.figure)
            };
        }
    }
}
