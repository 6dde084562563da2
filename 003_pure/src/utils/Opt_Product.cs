/*
 * Bitwise and under '&'; a doubled '&&' matches logical and instead, because longer keys are tried
 * first.
 */
namespace pure.utils
{
    internal class Opt_Product : Opt_Binary
    {
        internal override int priorty
        {
            get { return 28; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Product; }
        }

        internal override Operator Create()
        {
            return new Opt_Product();
        }

        /// <summary>
        /// Figures are cast to int first: 6&amp;3 is 2, and so is 6.9&amp;3.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand()
            {
                name = Formular.debug ? (a.name + " & " + b.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = (int)a.figure & (int)b.figure
            };
        }
    }
}
