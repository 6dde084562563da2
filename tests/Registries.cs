using System;
using pure.assetdb;
using pure.database;
using pure.refactor.serialize;
using pure.stateMachine.builtin;
using pure.stateMachine.machine;
using registerWrap;

namespace tests
{
    /// The node registries, bound once per test process as GameActivity has BindRunner bind them.
    static class Registries
    {
        static Registries()
        {
            BindRunner.Add(BindMethod.StateMachine, MachineWrap.Init);
            BindRunner.Add(BindMethod.BehaveTree, TreeWrap.Init);
            BindRunner.Add(BindMethod.KeyValue, PropertyWrap.Init);
            new BindRunner(BindMethod.StateMachine | BindMethod.BehaveTree | BindMethod.KeyValue).Bind();
        }

        public static void Bind() { }
    }

    /// State machines in the layout the registered readers read: a string pool, then controllers;
    /// each node is its code, its uuid and a block of the fields its reader reads.
    sealed class MachineBytes
    {
        readonly ValuePool<string> _pool = new ValuePool<string>();

        public MachineBytes() => Registries.Bind();

        public static ByteWriter W(Action<ByteWriter> write)
        {
            var w = new ByteWriter();
            write(w);
            return w;
        }

        public void Str(ByteWriter w, string s) => ByteArrayTools.WriteString(w, s, _pool);

        public ByteWriter Node(int code, long uuid, Action<ByteWriter> fields) =>
            W(n => { n.WriteInt(code); n.WriteLong(uuid); n.WriteChild(W(fields)); });

        /// stateName, isDefault, isEnter, priority: the fields every state reads.
        void StateFields(ByteWriter f, string name, bool enter)
        {
            Str(f, name); f.WriteBool(enter); f.WriteBool(enter); f.WriteInt(0);
        }

        public ByteWriter State(long uuid, string name, bool enter, int loops, ByteWriter[] actions, params ByteWriter[] transitions) => W(s =>
        {
            s.WriteInt(MachineKey.kStateAction);
            s.WriteLong(uuid);
            s.WriteChild(W(f => { StateFields(f, name, enter); f.WriteBool(false); f.WriteInt(loops); }));
            s.WriteChild(W(a => { a.WriteInt(actions.Length); foreach (var x in actions) a.WriteChild(x); }));
            s.WriteChild(W(t => { t.WriteInt(transitions.Length); foreach (var x in transitions) t.WriteChild(x); }));
        });

        /// A transition taken by `check` when any of its conditions holds.
        public ByteWriter Transition(long uuid, long from, long to, CpxTransition.CheckMode check, params ByteWriter[] conditions) => W(t =>
        {
            t.WriteLong(uuid); t.WriteLong(from); t.WriteLong(to);
            t.WriteChild(W(f =>
            {
                f.WriteInt((int) CpxTransition.SelectMode.Or); f.WriteBool(false); f.WriteBool(false); f.WriteBool(false);
                f.WriteInt((int) check); f.WriteInt(0); f.WriteBool(false);
            }));
            t.WriteInt(conditions.Length);
            foreach (var c in conditions) t.WriteChild(c);
        });

        /// A controller with one parameter (uuid 40, default 0) and one machine of an any state and
        /// the given states.
        public ByteWriter Controller(string id, string param, CpxParameterType type, params ByteWriter[] states) => W(c =>
        {
            Str(c, id);
            Str(c, null);
            c.WriteChild(W(p =>
            {
                p.WriteInt(1);
                p.WriteChild(W(x =>
                {
                    x.WriteLong(40);
                    x.WriteChild(W(f => { Str(f, param); f.WriteInt(0); f.WriteInt((int) type); f.WriteFloat(0); }));
                }));
            }));
            c.WriteChild(W(ms => { ms.WriteInt(1); ms.WriteChild(W(m =>
            {
                m.WriteLong(1);
                Str(m, "main");
                m.WriteInt(states.Length + 1);
                m.WriteChild(W(any =>
                {
                    any.WriteInt(MachineKey.kStateAny);
                    any.WriteLong(5);
                    any.WriteChild(W(f => StateFields(f, "any", false)));
                    any.WriteChild(W(t => t.WriteInt(0)));
                }));
                foreach (var s in states) m.WriteChild(s);
            })); }));
        });

        /// The string pool, then the controller as CpxDecoder.DecodeSingle reads it, or in a group
        /// as DecodeGroup reads a machine file.
        public byte[] Bytes(ByteWriter ctl, bool group = false) => W(a =>
        {
            a.WriteChild(W(s => { for (var i = 0; i < _pool.Count; i++) s.WriteString(_pool[i]); }));
            a.WriteChild(group ? W(g => g.WriteChild(ctl)) : ctl);
        }).ToBuffer();
    }
}
