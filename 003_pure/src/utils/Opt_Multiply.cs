/*
 * Multiplication at priority 20, tighter than '+' (25) and looser than the unary signs (18).
 */
namespace pure.utils
{
    internal class Opt_Multiply : Opt_Binary
    {
        internal override int priorty
        {
            get { return 20; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Muliply; }
        }

        internal override Operator Create()
        {
            return new Opt_Multiply();
        }

        /// <summary>
        /// Overflow follows double rules and gives infinity instead of throwing.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? (a.name + " * " + b.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = a.figure * b.figure
            };
        }
    }
}
