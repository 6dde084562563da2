/*
 * Formula binary operator for subtraction, with priorty 25, a smaller number than the right
 * shift's 28.
 */
namespace pure.utils
{
    //subtraction
    internal class Opt_Substract : Opt_Binary
    {
        internal override int priorty
        {
            get { return 25; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Substract; }
        }

        internal override Operator Create()
        {
            return new Opt_Substract();
        }

        /// <summary>
        /// Order matters: a is the left operand, so for "5 - 3" the figure is 2. The name text is
        /// built only when Formular.debug is on.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand
            {
                name = Formular.debug ? (a.name + " - " + b.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = a.figure - b.figure,
            };
        }
    }
}
