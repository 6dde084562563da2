/*
 * Opening '(' that compile always stacks as a floor and checks by type, never by its priority 3;
 * only the matching ')' removes it.
 */
namespace pure.utils
{
    internal class Opt_LeftBracket : Operator
    {
        internal override int priorty
        {
            get { return 3; }
        }

        internal override OperatorType type
        {
            get { return OperatorType.LeftBracket; }
        }

        internal override Operator Create()
        {
            return new Opt_LeftBracket();
        }
    }
}
