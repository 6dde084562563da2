/*
 * Drives two kinds of state-machine entity with test doubles that log their callbacks. A
 * SimpleEntity walks a list of Timed states, each of which calls ProcessNext on its entity when
 * its ticks run out, until the entity reports finished. A ComplexEntity has one Aux auxiliary
 * attached twice, ticked, detached and ticked again, and the log shows which callbacks reached it.
 */
using System.Collections.Generic;
using pure.stateMachine;
using pure.stateMachine.core;
using Xunit;

namespace tests.pure
{
    [Collection("pure")]
    public class PureEntityTests
    {
        /// <summary>
        /// Initialize stays empty; the test sets the states itself.
        /// </summary>
        class Walker : SimpleEntity
        {
            public override void Initialize() { }
        }

        /// A state that lasts `ticks` ticks, then asks its entity for the next one.
        class Timed : IState
        {
            private readonly string _name;
            private readonly List<string> _log;
            private int _ticks;
            private IEntity _entity;

            /// <summary>
            /// ticks counts down in Execute, so 2 keeps the state for two Execute calls.
            /// </summary>
            public Timed(string name, int ticks, List<string> log) { _name = name; _ticks = ticks; _log = log; }
            public void SetEntity(IEntity value) => _entity = value;
            public IEntity GetEntity() => _entity;
            public void Enter() => _log.Add("enter " + _name);
            public void Exit() => _log.Add("exit " + _name);

            public void Execute(double now)
            {
                // Pre-decrement: with 2 ticks the first call leaves 1 and the second reaches 0 and
                // hands on. The cast ties Timed to a SimpleEntity, and SetEntity must have run
                // before the first Execute.
                if (--_ticks == 0) ((SimpleEntity)_entity).ProcessNext();
            }
        }

        // A simple entity runs its state list to the end
        [Fact]
        public void SimpleEntity_RunsStateListToTheEnd()
        {
            var log = new List<string>();
            var e = new Walker();
            e.SetStates(new IState[] { new Timed("a", 2, log), new Timed("b", 1, log) });
            // The first ProcessNext enters state a; the ticks then drive the rest.
            e.ProcessNext();
            // At most five ticks, so a stuck entity fails the assertion instead of hanging; a
            // needs two ticks and b one.
            for (var i = 0; i < 5 && !e.finished; i++) e.Tick(i);
            Assert.True(e.finished);
            Assert.Equal(new[] { "enter a", "exit a", "enter b", "exit b" }, log);
        }

        class Body : ComplexEntity
        {
            public override void Initialize() { }
        }

        /// <summary>
        /// Logs every callback, with the tick time, so the exact order of set, enter, tick and exit
        /// can be compared.
        /// </summary>
        class Aux : IAuxiliary, IAuxInternalTick
        {
            public readonly List<string> log = new List<string>();
            public void SetEntity(IEntity entity) => log.Add("set");
            public void Enter() => log.Add("enter");
            public void Exit() => log.Add("exit");
            public void Tick(double now) => log.Add("tick " + now);
        }

        // A complex entity ticks its auxiliaries while attached
        [Fact]
        public void ComplexEntity_TicksAttachedAuxiliaries()
        {
            var e = new Body();
            var aux = e.Attach(new Aux());
            // Attaching the same instance again is ignored: the count stays at one and the log
            // holds a single set and enter.
            e.Attach(aux);
            Assert.Equal(1, e.countAttaches);
            e.Tick(1);
            e.Detach(aux);
            // This tick adds nothing to the log, so a detached auxiliary is no longer ticked.
            e.Tick(2);
            Assert.Equal(new[] { "set", "enter", "tick 1", "exit" }, aux.log);
            Assert.Null(e.GetAttach<Aux>());
        }
    }
}
