/*
 * Base for actions and conditions, holding the node uuid and the source file used in their logs.
 */
using pure.refactor.serialize;

namespace pure.stateMachine.machine
{
    public abstract class CpxCore
    {
        public const int VERSION = 1;

        protected string srcFile;
        public long uuid;
    }
}
