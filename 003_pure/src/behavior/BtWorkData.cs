/*
 * Holds one context per tree node, indexed by node number and created on first request. Every
 * access checks that the index lies in 0 to Count - 1 and throws otherwise.
 */
using System;
using pure.database.tree;

namespace pure.behavior
{
    public sealed class BtWorkData
    {
        private readonly IBTContext[] _context;

        public int Count => _context.Length;

        public BtWorkData(int maxCount)
        {
            _context = new IBTContext[maxCount];
        }

        public T GetContext<T>(int node) where T : class, IBTContext, new()
        {
            assert_code(node);
            var e = _context[node];

            // A slot that already holds another context type throws. For example, asking node 3
            // for IndexComponentContext after it stored a DefaultContext fails.
            if (e != null && !(e is T))
                throw new Exception($"node {node} {e} is not {typeof(T)}");

            if (!(e is T context))
            {
                context = new T();
                _context[node] = context;
            }

            return context;
        }

        public CompStatus GetStatus(int node)
        {
            assert_code(node);
            // A node that was never given a context reports IDLE.
            return _context[node]?.status ?? CompStatus.IDLE;
        }

        public void Reset(int node)
        {
            assert_code(node);
            _context[node]?.Reset();
        }

        public void Stop(int node)
        {
            assert_code(node);
            _context[node]?.Stop();
        }

        private void assert_code(int idx)
        {
            if (idx < 0 || idx >= _context.Length)
                throw new Exception($"node {idx} is out of range(0- {_context.Length})");
        }

        public void Reset()
        {
            // Resets each existing context but keeps the objects, so the next run reuses them.
            for (var i = 0; i < _context.Length; i++) _context[i]?.Reset();
        }

        public IBTContext RawGet(int index)
        {
            assert_code(index);
            return _context[index];
        }
    }
}
