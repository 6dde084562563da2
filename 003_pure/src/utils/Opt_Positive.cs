/*
 * Unary plus under 'pg', substituted by compile for a '+' with no operand in front of it where a
 * value is expected.
 */
namespace pure.utils
{
    internal class Opt_Positive : Opt_Unary
    {
        internal override int priorty
        {
            get { return 18; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Positive; }
        }

        internal override Operator Create()
        {
            return new Opt_Positive();
        }

        /// <summary>
        /// Copies figure into a NUMBER operand, so a boolean operand comes out as its figure.
        /// </summary>
        internal override Operand caculate(Operand a)
        {
            return new Operand()
            {
                name = Formular.debug ? ("+" + a.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = a.figure
            };
        }
    }
}
