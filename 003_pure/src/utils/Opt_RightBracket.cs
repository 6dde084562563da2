/*
 * Closing ')' whose arrival makes compile pop operators down to the matching '(' and drop both
 * brackets.
 */
namespace pure.utils
{
    internal class Opt_RightBracket : Operator
	{
		internal override int priorty
		{
			get { return 3; }
		}

		internal override OperatorType type
		{
			get { return OperatorType.RightBracket; }
		}

		internal override Operator Create()
		{
			return new Opt_RightBracket();
		}
	}
}
