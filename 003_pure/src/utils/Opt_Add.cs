/*
 * Addition of figure values at priority 25, looser than '*' (20), so {a}+{b}*2 multiplies first.
 */
namespace pure.utils
{
    internal class Opt_Add : Opt_Binary
    {
        internal override int priorty
        {
            get { return 25; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Add; }
        }

        internal override Operator Create()
        {
            return new Opt_Add();
        }

        /// <summary>
        /// compile swaps this for 'pg' when a '+' has no operand in front of it where a value is
        /// expected.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? (a.name + " +" + b.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = a.figure + b.figure
            };
        }
    }
}
