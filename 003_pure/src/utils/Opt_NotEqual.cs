/*
 * Inequality under '!=', the exact negation of the '==' test.
 */
namespace pure.utils
{
    internal class Opt_NotEqual : Opt_Binary
    {
        internal override int priorty
        {
            get { return 30; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.NotEqual; }
        }

        internal override Operator Create()
        {
            return new Opt_NotEqual();
        }

        /// <summary>
        /// double.Equals treats NaN as equal to NaN, so NaN!=NaN is false here.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand
            {
                name = Formular.debug ? (a.name + " != " + b.name) : string.Empty,
                type = OperandType.BOOLEAN,
                boolean = !a.figure.Equals(b.figure),
            };
        }
    }
}
