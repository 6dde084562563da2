/*
 * Loads a controller from bytes: its id and base file, then its parameters, then its machines, and
 * finally links every transition to its states. Parameters are indexed by uuid and by name hash
 * for the two TryGet overloads. Linking gathers the states of all machines, including those inside
 * nested machine states, into a static dictionary keyed by state uuid, which is emptied when
 * linking ends.
 */
using System.Collections.Generic;
using pure.assetdb;
using pure.database.kv;
using pure.refactor.serialize;
using pure.utils.debug;

namespace pure.stateMachine.machine
{
    public class CpxController
    {
        public string id { get; private set; }

        public CpxParameter[] parameters;
        public CpxMachine[] machines;
        public string baseFile;

        private HashMap<long, CpxParameter> _param_id_indexer;
        private HashMap<int, CpxParameter> _param_name_indexer;
        /// <summary>
        /// Static scratch map reused by every controller load. match_transition fills and clears it
        /// within one call.
        /// </summary>
        private static readonly Dictionary<long, CpxState> helpDict = new Dictionary<long, CpxState>();

        /// <summary>
        /// Must run after all machines are read, because a transition may name a state in any
        /// machine. Each transition resolves its source and destination through the map and is
        /// given this controller. A transition listed under a state that is not its source is only
        /// logged.
        /// </summary>
        private static void match_transition(CpxController ctrl)
        {
            //连接
            foreach (var machine in ctrl.machines)
            {
                collect_state(machine, helpDict);
            }

            foreach (var st in helpDict.Values)
            {
                foreach (var t in st.transitions)
                {
                    t.PairSourceAndDestiny(helpDict);
                    t.control = ctrl;

                    if (st != t.source)
                        GlobalLogger.Error($"transition error: {t.uuid} != [{st} {st.uuid}]");
                }
            }

            helpDict.Clear();
        }

        /// <summary>
        /// A duplicate uuid makes Dictionary.Add throw. The catch logs both state names and keeps
        /// the first state, and the states inside a duplicate nested machine are not collected.
        /// </summary>
        private static void collect_state(CpxMachine machine, IDictionary<long, CpxState> to)
        {
            foreach (var child in machine.states)
            {
                try
                {
                    to.Add(child.uuid, child);
                    if (child is CpxState_Machine child_machine)
                        collect_state(child_machine.machine, to);
                }
                catch
                {
                    GlobalLogger.Error(child.uuid + ":" + child.stateName + "  confict with" + to[child.uuid].stateName);
                }
            }
        }

        /// <summary>
        /// Parameters and machines each come as a sub-reader that holds a count followed by one
        /// sub-reader per entry. The indexers are created only when there is at least one
        /// parameter, with capacity twice the count.
        /// </summary>
        public void ReadByte(IByteReader bytes, IList<string> stringpool)
        {
            id = ByteArrayTools.ReadString(bytes, stringpool);
            // Interned so that equal controller ids share one string instance.
            id = string.Intern(id);
            baseFile = ByteArrayTools.ReadString(bytes, stringpool);
            var pc = bytes.ReadChild();
            parameters = new CpxParameter[pc.ReadInt()];
            if (parameters.Length != 0)
            {
                _param_id_indexer = new HashMap<long, CpxParameter>(parameters.Length * 2);
                _param_name_indexer = new HashMap<int, CpxParameter>(parameters.Length * 2);
            }

            for (var i = 0; i < parameters.Length; i++)
            {
                var param = new CpxParameter();
                param.ReadByte(pc.ReadChild(), stringpool, id);
                var hashid = param.uuid;
                var hashname = param.nameHash;
                _param_id_indexer.Add(hashid, param);
                _param_name_indexer.Add(hashname, param);
                parameters[i] = param;
            }

            pc = bytes.ReadChild();
            machines = new CpxMachine[pc.ReadInt()];
            for (var i = 0; i < machines.Length; i++)
            {
                machines[i] = new CpxMachine();
                machines[i].ReadByte(pc.ReadChild(), stringpool, id);
            }

            match_transition(this);
        }

        /// <summary>
        /// Returns false with p set to null when the controller has no parameters, because the
        /// indexers are then never created.
        /// </summary>
        public bool TryGet(int pnamehash, out CpxParameter p)
        {
            p = null;
            if (_param_name_indexer == null)
                return false;
            return _param_name_indexer.TryGet(pnamehash, out p);
        }

        public bool TryGet(long pid, out CpxParameter p)
        {
            p = null;
            if (_param_id_indexer == null)
                return false;
            return _param_id_indexer.TryGet(pid, out p);
        }

        public void Dispose()
        {
        }
    }
}
