/*
 * Runtime parameter table for a controller, keyed by the hash of each parameter name and storing
 * every type as a float. Set and Reset load the defaults from the configuration parameters. Ints,
 * bools and triggers are conversions of the stored float, and unknown names read as 0.
 */
using pure.database.kv;

namespace pure.stateMachine.machine
{
    public class RpxParameter
    {
        private HashMap<int, float> _hash = new HashMap<int, float>();

        private CpxParameter[] _paramters;

        private CpxController _cpx;

        
        
        /// <summary>
        /// Clears the table first, so values left over from a previous controller are dropped
        /// before the new defaults are loaded.
        /// </summary>
        public void Set(CpxController cpx)
        {
            _cpx = cpx;
            _paramters = cpx.parameters;
            _hash.Clear();
            for (var i = 0; i < _paramters.Length; i++)
            {
                var val = _paramters[i];
                _hash[val.nameHash] = val.defaultValue;
            }
        }
        
        public void SetInt(int name, int value)
        {
            set_value(name, (float) value);
        }

        public int GetInt(int name)
        {
            return (int) get_value(name);
        }

        public void SetFloat(int name, float value)
        {
           set_value(name, value);
        }

        public float GetFloat(int name)
        {
            return  get_value(name);
        }

        public void SetBool(int name, bool value)
        {
            set_value(name, value ? 1f : 0);
        }

        public bool GetBool(int name)
        {
            // Bools are stored as 1 or 0. The read truncates, so only values from 1 up to below 2
            // read as true; for example, 1.5 is true and 2 is false.
            return 1 == (int) get_value(name);
        }

        /// <summary>
        /// Each call adds 1 to the truncated current value, so 2.7 becomes 3. GetTrigger returns
        /// that count until a reset or a set call overwrites it.
        /// </summary>
        public void SetTrigger(int name)
        {
            var v = (int) get_value(name);
            set_value(name, ++v);
        }

        public int GetTrigger(int name)
        {
            return (int) get_value(name);
        }

        private void set_value(int name, float value)
        {
            _hash[name] = value;
        }

        private float get_value(int name)
        {
            if (!_hash.TryGet(name, out var val)) return 0;
            return val;
        }


        /// <summary>
        /// Requires an earlier Set. Reloads every configured default but leaves in place keys that
        /// were written outside the configuration.
        /// </summary>
        public void Reset()
        {
            for (var i = 0; i < _paramters.Length; i++)
            {
                var val = _paramters[i];
                _hash[val.nameHash] = val.defaultValue;
            }
        }

        /// <summary>
        /// Restores one default through the controller lookup. Does nothing after Clear or for
        /// names the controller does not know.
        /// </summary>
        public void Reset(int name)
        {
            if (_cpx != null && _cpx.TryGet(name, out var p))
            {
                _hash[name] = p.defaultValue;
            }
        }


        /// <summary>
        /// Copies every entry of rhs into this table by position, overwriting keys that already
        /// exist.
        /// </summary>
        public void Add(RpxParameter rhs)
        {
            for (var i = 0; i < rhs._hash.Count; i++)
            {
                rhs._hash.Get(i, out var key, out var val);
                _hash[key] = val;
            }
        }


        /// <summary>
        /// Keeps the parameter array, so a later Reset() still reloads those defaults.
        /// </summary>
        public void Clear()
        {
            _hash.Clear();
            _cpx = null;
        }
    }
}
