/*
 * Abstract behavior-tree context base for this machine code, marked BlackList for XLua.
 */
using pure.behavior;
using XLua;

namespace pure.stateMachine.machine
{
	[BlackList]
	public abstract class RpxContext : BTContext
	{
	}
}
