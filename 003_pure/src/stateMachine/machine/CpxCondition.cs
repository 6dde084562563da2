/*
 * Defines the condition nodes that guard transitions. They form a tree read from bytes, in which
 * each child is linked to its parent and shares its parent's transition. IsValidate evaluates a
 * node through the subclass's CheckValidate. When useReplace is set, it uses a Lua function named
 * isValidateNow instead, loaded once from the module named by replaceLua. CpxConditionAttribute
 * tags condition classes with a name and a ScriptUsage.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using pure.assetdb;
using pure.lua;
using pure.refactor.serialize;
using pure.utils.debug;
using pure.utils.memory;
using XLua;

namespace pure.stateMachine.machine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CpxConditionAttribute : Attribute
    {
        public readonly string conditionName;
        public readonly ScriptUsage usage;

        public CpxConditionAttribute(string name) : this(name, ScriptUsage.Both)
        {
        }

        public CpxConditionAttribute(string name, ScriptUsage u)
        {
            conditionName = name;
            usage = u;
        }
    }

    public abstract class CpxCondition : CpxCore
    {
        private static readonly CpxCondition[] NoChildren = new CpxCondition[0];

        public bool useReplace;
        public string replaceLua;
        public CpxTransition transiton;
        protected internal CpxCondition[] children { get; private set; }
        protected internal CpxCondition parent { get; private set; }

        #region internal

        /// <summary>
        /// Reads the uuid, then the subclass fields through CpxMachineFactory, then the children,
        /// and calls OnRead last.
        /// </summary>
        internal void ReadByte(int code, IByteReader bytes, IList<string> stringPool, string file)
        {
            srcFile = file;
            uuid = bytes.ReadLong();
            CpxMachineFactory.Read(this, code, bytes, stringPool);
            read_children(ref bytes, stringPool);
            OnRead();
        }

        /// <summary>
        /// With no bytes left, children is not assigned and stays as it was, which is null on a
        /// fresh node. A count of zero gives the shared empty array. Each child sub-reader starts
        /// with a condition type code. Unknown codes are logged and skipped, then compacted out.
        /// </summary>
        private void read_children(ref IByteReader bytes, IList<string> stringPool)
        {
            if (bytes.byteAvailable <= 0)
                return;
            int count = bytes.ReadInt();
            if (count == 0)
            {
                children = NoChildren;
                return;
            }

            children = new CpxCondition[count];
            bool lost = false;
            for (int i = 0; i < children.Length; i++)
            {
                var r = bytes.ReadChild();
                int code = r.ReadInt();
                var child = CpxMachineFactory.GetCondition(code);
                if (child == null)
                {
                    GlobalLogger.Error($"condition lost {CpxMachineFactory.GetName(code)}");
                    lost = true;
                    continue;
                }

                // Parent and transition are set before ReadByte, so grandchildren inherit the same
                // transition too.
                child.parent = this;
                child.transiton = transiton;
                child.ReadByte(code, r, stringPool, srcFile);
                children[i] = child;
            }

            if (!lost)
                return;

            using var temp = new RecycleListVO<CpxCondition>();

            var list = temp.list;
            foreach (var g in children)
            {
                if (g != null)
                    list.Add(g);
            }

            children = list.ToArray();
        }

        protected virtual void OnRead()
        {
        }

        #endregion

        #region 条件是不会在运行时改变的，只有参数改变的时候条件会改变

        protected abstract bool CheckValidate(in TransitionContext ctx);
        private bool _luafetch = false;
        private LuaTable _lua;
        private LuaFunction _call;

        /// <summary>
        /// Runs at most once per node. _luafetch is set before loading, so a failed require is not
        /// retried and _call stays null.
        /// </summary>
        private void make_lua()
        {
            if (_luafetch == false)
            {
                _luafetch = true;
                _lua = LuaManager.Require<LuaTable>(replaceLua);
                if (_lua == null)
                {
                    GlobalLogger.Error(transiton.source.stateName + " uselua but " + replaceLua + " is not lua");
                    return;
                }

                _call = _lua.Get<LuaFunction>("isValidateNow");
            }
        }

        /// <summary>
        /// With useReplace set, the Lua result fully replaces CheckValidate. A missing module or a
        /// missing isValidateNow function makes the condition false.
        /// </summary>
        public bool IsValidate(in TransitionContext ctx)
        {
            if (useReplace)
            {
                make_lua();
                return _call != null && _call.Func<TransitionContext, bool>(ctx);
            }
            else
                return CheckValidate(in ctx);
        }

        #endregion
    }
}
