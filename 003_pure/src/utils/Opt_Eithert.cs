/*
 * Bitwise or under '|', priority 28, looser than arithmetic, so 1+2|4 is (1+2)|4, which is 7.
 */
namespace pure.utils
{
    internal class Opt_Eithert : Opt_Binary
    {
        internal override int priorty
        {
            get { return 28; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Either; }
        }

        internal override Operator Create()
        {
            return new Opt_Eithert();
        }

        /// <summary>
        /// Both figures are cast to int, dropping fractions toward zero: 5.7|2 becomes 5|2, which
        /// is 7.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? (a.name + " | " + b.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = (int)a.figure | (int)b.figure
            };
        }
    }
}
