/*
 * Power, reachable as 'pow' or '^', at priority 15.
 */
using System;

namespace pure.utils
{
    //幂函数
    internal class Opt_Pow : Opt_Binary
    {
        internal override int priorty
        {
            // Equal priorities pop, so 2^3^2 groups left: (2^3)^2 is 64.
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Pow; }
        }

        internal override Operator Create()
        {
            return new Opt_Pow();
        }

        internal override Operand caculate(Operand a, Operand b)
        {
            Operand operand = new Operand
            {
                name = Formular.debug ? ("Pow(" + a.name + "," + b.name + ")") : string.Empty,
            };
            operand.type = OperandType.NUMBER;
            // Math.Pow follows double rules, e.g. pow(-8,1/3) is NaN.
            operand.figure = Math.Pow(a.figure, b.figure);
            return operand;
        }
    }
}
