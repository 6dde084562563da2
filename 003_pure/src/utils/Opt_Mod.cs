/*
 * Remainder under '%', at priority 20 like '*' and '/'.
 */
namespace pure.utils
{
    internal class Opt_Mod : Opt_Binary
    {
        internal override int priorty
        {
            get { return 20; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Mod; }
        }

        internal override Operator Create()
        {
            return new Opt_Mod();
        }

        /// <summary>
        /// The double remainder keeps the sign of the left operand: -7%3 is -1, 5.5%2 is 1.5, and
        /// x%0 is NaN.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? (a.name + " % " + b.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = a.figure % b.figure
            };
        }
    }
}
