/*
 * Division at priority 20, grouping left with '*', so 8/4/2 gives 1.
 */
namespace pure.utils
{
    internal class Opt_Divide : Opt_Binary
    {
        internal override int priorty
        {
            get { return 20; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Divide; }
        }

        internal override Operator Create()
        {
            return new Opt_Divide();
        }

        /// <summary>
        /// Double division does not throw: 1/0 gives positive infinity and 0/0 gives NaN.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? (a.name + " / " + b.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = a.figure / b.figure
            };
        }
    }
}
