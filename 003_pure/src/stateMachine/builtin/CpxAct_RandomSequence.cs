/*
 * Composite that holds the settings RandomList uses: min, max, shuffle and randomMode. Its
 * context, start and update hooks all throw NotSupportedException, so it cannot run as an ordinary
 * composite.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using System;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    [CpxAction("action:randomSequence")]
    public class CpxAct_RandomSequence : CpxAct_Composite
    {
        public int min;
        public int max;
        public bool shuffle;
        public CpxRandomMode randomMode;

        protected override RpxContext get_context(CpxInput input)
        {
            throw new NotSupportedException();
        }

        protected override void on_start(CpxInput input, CpxOutput output)
        {
            throw new NotSupportedException();
        }

        protected override BehaviorStatus on_update(CpxInput input, CpxOutput output)
        {
            throw new NotSupportedException();
        }
    }
}
