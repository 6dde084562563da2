/*
 * Runs one request's load runner inside a coroutine, forwarding progress every frame. A run that
 * fails is retried after a one-second unscaled pause, up to three runs. A fatal runner or the
 * third failure calls the request's OnError. On success, and after OnError, onDone is invoked so
 * the owning queue can recycle the unit.
 */
using System;
using System.Collections;
using pure.utils.debug;
using pure.utils.task;
using UnityEngine;

namespace pure.net {
    sealed class LoadUnit {
        const int MAX_IOERROR_RETRY = 3;
        const float PEND_DURATION = 1;

        internal Action<LoadUnit> onDone;
        internal Request request;
        CoroutineTask _coroutine;

        internal void Start() {
            if (request.progressBar != null) {
                request.progressBar.Add(request);
            }

            // Cancels any coroutine left from an earlier request before a new one starts.
            stop_coroutine();
            _coroutine = CoroutineTask.StartCoroutine(load_process());
        }

        IEnumerator load_process() {
            for (int i = 0; i < MAX_IOERROR_RETRY; ++i) {
                // The runner is disposed after each attempt, so every retry gets a new runner from
                // the request.
                using (var runner = request.CreateRunner()) {
                    var e = runner.Start();
                    while (e.MoveNext()) {
                        request.OnProgress(runner.byteLoaded, runner.byteTotal);
                        yield return null;
                    }
                    request.OnProgress(runner.byteLoaded, runner.byteTotal);

                    // Clearing the handle first stops Clear, which onDone reaches through the
                    // queue, from cancelling the coroutine that is still running.
                    _coroutine = null;
                    if (!runner.error) {
                        onDone?.Invoke(this);
                        break;
                    }

                    bool isFinal = i == MAX_IOERROR_RETRY - 1;
                    if (isFinal || runner.fatal) {
                        GlobalLogger.Error("Loading error" + ": url=" + request.url + ", all retry complete");
                        try {
                            request.OnError();
                            break;
                        } finally {
                            // The finally invokes onDone even if OnError throws, so the queue
                            // always recycles the unit.
                            onDone?.Invoke(this);
                        }
                    }

                    GlobalLogger.Warn(string.Format("Loading warn: retry={0}\r\n", i + 1) +
                                     "url=" + request.url);

                    float start = Time.unscaledTime;
                    while(Time.unscaledTime - start < PEND_DURATION)
                        yield return null;
                }
            }
        }

        void stop_coroutine() {
            if (_coroutine != null) {
                _coroutine.Cancel();
                _coroutine = null;
            }
        }

        internal void Clear() {
            request = null;
            onDone = null;
            stop_coroutine();
        }
    }
}
