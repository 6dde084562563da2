/*
 * A composite ISubTask that runs its children one after another against the same context passed by
 * ref; it can itself be nested inside another sequence.
 */
using System.Collections.Generic;
using System.Text;

namespace pure.utils.task
{
    public class TaskSequence<T> :ISubTask<T>
    {
        private readonly List<ISubTask<T>> _children = new List<ISubTask<T>>();
        private int _index;
        public TaskSequence<T> Add(ISubTask<T> task)
        {
            _children.Add(task);
            return this;
        }
        public int GetIndex()
        {
            return _index;
        }
        public ISubTask<T> GetCurrent()
        {
            if (_index < _children.Count)
            {
                return _children[_index];
            }
            return null;
        }
        public void Enter(ref T ctx)
        {
            // Restarts from the first child, so a sequence can be entered again; an empty sequence
            // enters nothing.
            _index = 0;
            if (_index < _children.Count)
            {
                _children[0].Enter(ref ctx);
            }
        }
        public bool MoveNext(ref T ctx)
        {
            // When a child finishes, the next is entered and stepped in the same call. E.g. with A
            // then B, A's final MoveNext returning false leads straight to B.Enter and B.MoveNext.
            // false is returned only after the last child ends.
            while (_index < _children.Count)
            {
                if (_children[_index].MoveNext(ref ctx))
                {
                    return true;
                }
                ++_index;
                if (_index >= _children.Count)
                {
                    break;
                }
                _children[_index].Enter(ref ctx);
            }
            return false;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GetType().FullName);
            for (int i = 0; i < _children.Count; ++i)
            {
                var c = _children[i];
                // The child at the current index is tagged "ok".
                sb.AppendFormat(i == _index ? "{0} : {1} \t ok \r\n" : "{0} : {1} \r\n", i, c);
            }
            return sb.ToString();
        }
    }
}
