/*
 * Queues download requests and runs them on at most maxConnect LoadUnit instances. add_request
 * drops duplicates of running or queued requests. Start and move_next move queued requests onto
 * idle units, and each finished unit is returned to the idle pool, which starts the next request.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Net;
using System.Collections.Generic;

namespace pure.net {

    public sealed class LoadQueue {
        readonly IdlePool _idlePool;
        readonly RequestPool _requestPool;
        readonly RunningPool _runningPool;

        static LoadQueue() {
            // The static constructor raises the .NET per-host connection limit to 512 for every
            // HttpWebRequest in the process.
            ServicePointManager.DefaultConnectionLimit = 512;//并发连接数
        }

        /// <summary>
        /// The parameterless constructor allows five concurrent loads.
        /// </summary>
        public LoadQueue() : this(5) { }
        public LoadQueue(int maxConnect) {
            _idlePool = new IdlePool(maxConnect);
            _runningPool = new RunningPool(maxConnect);
            _requestPool = new RequestPool();
        }

        public T Load<T>(T req) where T : Request {
            return Load(req, false);
        }

        public T Load<T>(T req, bool startImmediatorly) where T : Request {
            req = add_request(req) as T;
            if (startImmediatorly) Start();
            return req;
        }

        public TRequest Load<T, TRequest>(TRequest req, Request<T, TRequest>.DownloadCallback callback, bool startImmediatorly)
            where T : class where TRequest : Request<T, TRequest> {

            // If an equal request is already queued or running, the callback is added to that
            // existing request.
            req = (TRequest)add_request(req);
            if (callback != null) {
                req.events += callback;
            }
            if (startImmediatorly) Start();
            return req;
        }

        public void LoadAsset(Req_AssetFile req, Action<Req_AssetFile, LoadResult> complete = null) {
            req = add_request(req) as Req_AssetFile;
            if (req != null && complete != null) {
                req.AddListener(complete);
            }
        }

        public void ClearRequest() {
            _requestPool.Clear();
        }

        /// <summary>
        /// Deduplication: when an equal request is already running or queued, the new one is
        /// disposed and the existing one is returned. Callers must therefore use the returned
        /// request.
        /// </summary>
        Request add_request(Request req) {
            Request exist;
            if (_runningPool.TryGet(req, out exist) || _requestPool.TryGet(req, out exist)) {
                req.Dispose();
                return exist;
            }

            if (req.progressBar != null) {
                req.progressBar.Add(req);
            }
            _requestPool.Add(req);
            return req;
        }

        public void Start() {
            // Starts queued requests until the queue is empty, no unit is idle, or the running
            // pool is full.
            do { } while (move_next());
        }

        bool move_next() {
            if (_requestPool.Empty() || _idlePool.Empty() || _runningPool.Full())
                return false;

            var req = _requestPool.Pop();
            var unit = _idlePool.Pop();
            unit.request = req;
            // Removing the handler before adding it keeps a reused unit from holding the handler
            // twice.
            unit.onDone -= on_unit_done;
            unit.onDone += on_unit_done;
            _runningPool.Add(unit);

            unit.Start();
            return true;
        }

        void on_unit_done(LoadUnit unit) {
            unit.onDone -= on_unit_done;
            release_and_trynext(unit);
        }

        public bool Empty() {
            return _runningPool.Empty() && _requestPool.Empty();
        }

        void release_and_trynext(LoadUnit unit) {
            // Order matters: the request is disposed, and Clear nulls the request and onDone and
            // cancels any coroutine, before the unit returns to the idle pool and one queued
            // request is started.
            unit.request.Dispose();
            unit.Clear();

            _runningPool.Remove(unit);
            _idlePool.Release(unit);
            move_next();
        }
    }
}
