/*
 * Logical or under '||' or 'or', priority 31, grouping after comparisons.
 */
namespace pure.utils
{
    internal class Opt_Or : Opt_Binary
    {
        internal override int priorty
        {
            get { return 31; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Or; }
        }

        internal override Operator Create()
        {
            return new Opt_Or();
        }

        /// <summary>
        /// Only boolean fields are read, so {a}&gt;1 or {b}&gt;1 works while a plain number counts
        /// as false.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand
            {
                name = Formular.debug ? (a.name + " || " + b.name) : string.Empty,
                type = OperandType.BOOLEAN,
                boolean = (a.boolean || b.boolean)
            };
        }
    }
}
