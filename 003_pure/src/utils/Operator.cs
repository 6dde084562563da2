/*
 * Abstract base for every operator token: compile orders operators by priorty, where a lower
 * number binds tighter, and checks type for brackets, End and signs.
 */
namespace pure.utils
{
    internal abstract class Operator
    {
        internal abstract int priorty { get; }

        internal abstract OperatorType type { get; }

        internal abstract Operator Create(); 

        private string _symbol;

        public override string ToString()
        {
            // The symbol is looked up by type once and then cached; Print uses it for the token
            // listing.
            if (string.IsNullOrEmpty(_symbol))
            {
                _symbol = OperatorFactory.GetOperatorName(type);
            }
            return _symbol;
        }
    }
}
