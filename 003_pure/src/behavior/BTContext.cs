/*
 * Per-node runtime state for a behavior tree that runs Clean at most once after each stretch of
 * activity. Setting any status other than IDLE marks the context dirty, and Reset or Stop calls
 * Clean only while it is dirty. Reset also returns the status to IDLE, while Stop keeps it.
 */
using pure.database.tree;

namespace pure.behavior
{
    public abstract class BTContext : IBTContext
    {
        private CompStatus _status;
        private bool _dirty;
        

        //当前状态
        public CompStatus status
        {
            get => _status;
            set
            {
                _status = value;
                if (value != CompStatus.IDLE)
                    _dirty = true;
            }
        }

        //当行为树运行结束时 请清理所有资源 如果是行为树 请调用stop 停止该分支
        protected virtual void Clean()
        {
        }

        private void clean_up()
        {
            if (_dirty)
            {
                _dirty = false;
                Clean();
            }
        }

        void IBTContext.Reset()
        {
            clean_up();
            _status = CompStatus.IDLE;
        }

        void IBTContext.Stop()
        {
            clean_up();
        }
    }
}
