/*
 * Logical and, spelled '&&' or 'and', at priority 31, so comparisons (30) group first, as in {a}>1
 * and {b}<2.
 */
namespace pure.utils
{
    internal class Opt_And : Opt_Binary
    {
        internal override int priorty
        {
            get { return 31; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.And; }
        }

        internal override Operator Create()
        {
            return new Opt_And();
        }

        /// <summary>
        /// Only the boolean fields are read; a purely numeric operand contributes its default
        /// false.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand
            {
                name = Formular.debug ? (a.name + " && " + b.name) : string.Empty,
                type = OperandType.BOOLEAN,
                boolean = (a.boolean && b.boolean)
            };
        }
    }
}
