/*
 * Attribute for classes, structs and fields that carries an output flag and an alias; every
 * constructor ends in the two-argument one, where the flag defaults to true and the alias to an
 * empty string.
 */
using System;

namespace pure.refactor {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field,
        Inherited = true)]
    public class ServerOutput : Attribute {
        public bool output { get; }

        public string alias { get; }

        public ServerOutput() : this(true, string.Empty) { }
        public ServerOutput(string alias) : this(true, alias) { }

        public ServerOutput(bool ok) : this(ok, string.Empty) {
        }

        public ServerOutput(bool ok, string alias) {
            output = ok;
            this.alias = alias;
        }
    }
}
