/*
 * Integer left shift under '<<', priority 28, found before '<' by the longest-match lookup.
 */
namespace pure.utils
{
    internal class Opt_LeftShift : Opt_Binary
    {
        internal override int priorty
        {
            get { return 28; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.LeftShift; }
        }

        internal override Operator Create()
        {
            return new Opt_LeftShift();
        }

        /// <summary>
        /// C# masks an int shift count to its low five bits, so 1&lt;&lt;3 is 8 but 1&lt;&lt;33 is
        /// 2.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand
            {
                name = Formular.debug ? (a.name + " << " + b.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = (int)a.figure << (int)b.figure,
            };
        }
    }
}
