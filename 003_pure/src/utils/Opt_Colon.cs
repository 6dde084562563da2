/*
 * Completes the ternary: registered under ':' and 'if', it pops three operands and returns a copy
 * of the second or third, chosen by the first one's boolean.
 */
namespace pure.utils
{
    internal class Opt_Colon : Opt_Trianry
    {
        /// <summary>
        /// Equal to '?' (35), so ':' pops the pending '?' into the token list; {x}&gt;1?2:3
        /// compiles to x 1 &gt; 2 ? 3 :.
        /// </summary>
        internal override int priorty
        {
            get { return 35; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Colon; }
        }

        internal override Operator Create()
        {
            return new Opt_Colon();
        }

        internal override Operand caculate(Operand a, Operand b, Operand c)
        {
            // This name is built whether or not Formular.debug is set.
            Operand o = new Operand { name = a.name + " ? " + b.name + ":" + c.name };
            {
                if (a.boolean == true)
                {
                    // The type travels with the chosen branch, so a boolean branch keeps the final
                    // result boxed as bool.
                    o.type = b.type;
                    if (o.type == OperandType.BOOLEAN)
                    {
                        o.boolean = b.boolean;
                    }
                    else
                    {
                        o.figure = b.figure;
                    }
                }
                else
                {
                    o.type = c.type;
                    if (o.type == OperandType.BOOLEAN)
                    {
                        o.boolean = c.boolean;
                    }
                    else
                    {
                        o.figure = c.figure;
                    }
                }
            }
            return o;
        }
    }
}
