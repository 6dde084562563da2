/*
 * Unary minus under 'ng', which compile substitutes for a '-' with no operand in front of it where
 * a value is expected.
 */
namespace pure.utils
{
    internal class Opt_Negative : Opt_Unary
    {
        internal override int priorty
        {
            // 18 binds tighter than '*' (20), so -{a}*2 compiles to a ng 2 * and means (-a)*2.
            get { return 18; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Negative; }
        }

        internal override Operator Create()
        {
            return new Opt_Negative();
        }

        internal override Operand caculate(Operand a)
        {
            return new Operand()
            {
                name = Formular.debug ? ("-" + a.name + " ") : string.Empty,
                type = OperandType.NUMBER,
                figure = 0d - a.figure
            };
        }
    }
}
