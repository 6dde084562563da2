/*
 * Queues requests waiting to run and indexes them by uniqueId, so a new request can find a queued
 * one with the same key. Add enqueues and indexes a request, Pop dequeues in FIFO order and drops
 * its index entry, and TryGet looks a request up by key.
 */
using System.Collections.Generic;
using pure.utils.debug;
using pure.utils.task;



namespace pure.net
{
    class RequestPool{
        private readonly Queue<Request> _queue = new Queue<Request>();
        private readonly Dictionary<string, Request> _cache = new Dictionary<string, Request>();
        public void Add(Request req)
        {
            _queue.Enqueue(req);
            // Dictionary.Add throws on a duplicate key, so a request whose uniqueId is already
            // queued must be found through TryGet rather than added.
            _cache.Add(req.uniqueId, req);
        }

        internal Request Pop()
        {
            if(_queue.Count == 0){
                return null;
            }
            var req = _queue.Dequeue();
            // Removing the entry by the dequeued request's key keeps the queue and the index in
            // step.
            _cache.Remove(req.uniqueId);
            return req;
        }

        internal bool Empty(){
            return _queue.Count == 0;
        }

        internal void Clear(){
            _queue.Clear();
            _cache.Clear();
        }

        public override string ToString(){
            return string.Format("waiting [{0}]", _queue.Count);
        }

        internal bool TryGet(Request req, out Request rhs){
            return _cache.TryGetValue(req.uniqueId, out rhs);
        }
    }
}
