/*
 * Formula operator that shifts the left operand right by the right operand, both cut to int, with
 * priorty 28.
 */
namespace pure.utils
{
    //shift right
    internal class Opt_RightShift : Opt_Binary
    {
        internal override int priorty
        {
            get { return 28; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.RightShift; }
        }

        internal override Operator Create()
        {
            return new Opt_RightShift();
        }

        /// <summary>
        /// Casting drops fractions, so 7.9 &gt;&gt; 1.5 becomes 7 &gt;&gt; 1 = 3. C# uses only the
        /// low five bits of the count, so 33 shifts by 1.
        /// </summary>
        internal override Operand caculate(Operand a, Operand b)
        {
            return new Operand
            {
                name = Formular.debug ? (a.name + " >> " + b.name) : string.Empty,
                type = OperandType.NUMBER,
                figure = (int)a.figure >> (int)b.figure,
            };
        }
    }
}
