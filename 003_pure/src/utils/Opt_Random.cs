/*
 * Takes no operands and pushes a fresh value in [0, 1) each time calc reaches it, so one formula
 * gives different results across evaluations.
 */
using System;

namespace pure.utils
{
    internal class Opt_Random : Opt_Zero
    {
        /// <summary>
        /// The factory pool holds a single instance under 'random', so every formula draws from
        /// this one generator.
        /// </summary>
        private Random _r = new Random();

        internal override int priorty
        {
            get { return 15; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.Random; }
        }

        internal override Operator Create()
        {
            return new Opt_Random();
        }

        internal override Operand caculate()
        {
            return new Operand
            {
                name = Formular.debug ? "Random()" : string.Empty,
                type = OperandType.NUMBER,
                figure = _r.NextDouble()
            };
        }
    }
}
