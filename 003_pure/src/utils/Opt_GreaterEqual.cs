/*
 * Greater-or-equal under '>=', found before '>' because the lookup tries longer keys first.
 */
namespace pure.utils
{
    internal class Opt_GreaterEqual : Opt_Binary
    {
        internal override int priorty
        {
            get { return 30; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.GreaterEqual; }
        }

        internal override Operator Create()
        {
            return new Opt_GreaterEqual();
        }

        /// <summary>
        /// Comparisons share priority 30, so chained comparisons group left to right.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? (a.name + " >= " + b.name) : string.Empty,
                type = OperandType.BOOLEAN,
                boolean = a.figure >= b.figure,
            };
        }
    }
}
