/*
 * Equality test under '==', giving a boolean at priority 30.
 */
namespace pure.utils
{
    internal class Opt_Equal : Opt_Binary
    {
        internal override int priorty
        {
            get { return 30; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Eqaul; }
        }

        internal override Operator Create()
        {
            return new Opt_Equal();
        }

        /// <summary>
        /// Exact comparison of figure with double.Equals: 0.1+0.2==0.3 is false, and unlike the ==
        /// operator NaN equals NaN; boolean fields are ignored.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? (a.name + " == " + b.name) : string.Empty,
                type = OperandType.BOOLEAN,
                boolean = a.figure.Equals(b.figure),
            };
        }
    }
}
