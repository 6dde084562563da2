/*
 * Holds three optional lookups that resolve an action, a condition or a state from a string.
 */
namespace pure.stateMachine.machine
{
	public class CpxRetriever
	{
		public System.Func<string, CpxAction> actionRetriever;
		public System.Func<string, CpxCondition> conditionRetriever;
		public System.Func<string, CpxState> stateRetriever;
	}
}
