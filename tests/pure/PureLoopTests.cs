using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using pure.ticker;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine.StandIn;
using Xunit;

namespace tests.pure
{
    [Collection("pure")]
    public class PureLoopTests
    {
        class Counter : ITicker
        {
            public readonly List<double> times = new List<double>();
            public bool leaveAfter;

            public void Tick(double now)
            {
                times.Add(now);
                if (leaveAfter && times.Count == 2) TickerCenter.MoveLater(this);
            }
        }

        // The engine's frames drive the ticker centre; a ticker can leave during its own tick
        [Fact]
        public void TickerCenter_TicksEveryFrameUntilRemoved()
        {
            var stay = new Counter();
            var leave = new Counter { leaveAfter = true };
            TickerCenter.LaterTick(stay);
            TickerCenter.LaterTick(leave);
            for (var i = 0; i < 4; i++) Player.RunFrame(0.05f);
            TickerCenter.MoveLater(stay);
            Assert.Equal(4, stay.times.Count);
            Assert.Equal(2, leave.times.Count);
            Assert.True(stay.times[3] >= stay.times[0]);
        }

        class Clearer : ITicker
        {
            public TickerHeap heap;
            public void Tick(double now) => heap.Clear();
        }

        // a ticker may clear its heap while the heap ticks: the pass stops there and the heap is
        // empty after it (Clear emptied the list under the running loop, which indexed past its end)
        [Fact]
        public void TickerHeap_ClearedByATickerStopsThePass()
        {
            var heap = new TickerHeap();
            var after = new Counter();
            heap.Add(new Clearer { heap = heap });
            heap.Add(after);
            heap.Execute(1);
            Assert.Empty(after.times);
            Assert.Equal(0, heap.size);
            heap.Add(after);
            heap.Execute(2);
            Assert.Equal(new[] { 2d }, after.times);
        }

        class Step : ISubTask<List<string>>
        {
            private readonly string _name;
            private int _left;
            public Step(string name, int frames) { _name = name; _left = frames; }
            public void Enter(ref List<string> log) => log.Add("enter " + _name);
            public bool MoveNext(ref List<string> log) => --_left > 0;
        }

        // A task sequence runs its steps in order, each for its frames
        [Fact]
        public void TaskSequence_RunsStepsInOrder()
        {
            var seq = new TaskSequence<List<string>>().Add(new Step("a", 2)).Add(new Step("b", 1)).Add(new Step("c", 3));
            var log = new List<string>();
            seq.Enter(ref log);
            var frames = 1;
            while (seq.MoveNext(ref log)) frames++;
            Assert.Equal(new[] { "enter a", "enter b", "enter c" }, log);
            Assert.Equal(4, frames);
            Assert.Null(seq.GetCurrent());
        }

        // A coroutine task runs a step per update and can be cancelled
        [Fact]
        public void CoroutineTask_StepsAndCancels()
        {
            var steps = 0;
            System.Collections.IEnumerator run()
            {
                while (true)
                {
                    steps++;
                    yield return null;
                }
            }

            var task = CoroutineTask.StartCoroutine(run());
            CoroutineTask.Update();
            CoroutineTask.Update();
            var seen = steps;
            Assert.True(seen >= 2);
            task.Cancel();
            CoroutineTask.Update();
            Assert.Equal(seen, steps);
        }

        // A task queue run to its end reports its whole progress, not 0/0 of its emptied list
        [Fact]
        public void AsynTaskQueue_ProgressIsWholeOnceRun()
        {
            var ran = 0;
            var queue = new AsynTaskQueue();
            queue.Add(new AysnTask(() => ran++));
            queue.Add(new AysnTask(() => ran++));
            Assert.Equal(0f, queue.progress);
            queue.Run();
            Assert.Equal(2, ran);
            Assert.True(queue.complete);
            Assert.Equal(1f, queue.progress);
        }

        // ThreadSystem.Run works on a worker of the pool component on the long-lived object;
        // destroying that component stops the thread system
        [Fact]
        public void ThreadSystem_RunsOnThePoolComponentUntilItIsDestroyed()
        {
            using var done = new ManualResetEventSlim();
            string worker = null;
            ThreadSystem.Run(() => { worker = Thread.CurrentThread.Name; done.Set(); });
            Assert.True(done.Wait(5000));
            Assert.StartsWith("_background_thread_", worker);
            var poolType = typeof(ThreadSystem).Assembly.GetType("pure.utils.task.MonoThreadPool");
            var pool = GameObjectUtils.longLiveObject.GetComponent(poolType);
            Assert.NotNull(pool);
            Assert.True(ThreadSystem.isRunning);
            UnityEngine.Object.DestroyImmediate(pool);
            Assert.False(ThreadSystem.isRunning);
        }

        // Destroying the pool component ends every one of its idle workers, not only one
        [Fact]
        public void ThreadSystem_DestroyingThePoolEndsAllItsWorkers()
        {
            using var done = new ManualResetEventSlim();
            ThreadSystem.Run(() => done.Set());
            Assert.True(done.Wait(5000));
            var poolType = typeof(ThreadSystem).Assembly.GetType("pure.utils.task.MonoThreadPool");
            var pool = GameObjectUtils.longLiveObject.GetComponent(poolType);
            var workers = (System.Collections.IList)pool.GetType().GetField("_workers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pool);
            var thread = workers[0].GetType().GetField("_thread", BindingFlags.NonPublic | BindingFlags.Instance);
            Thread.Sleep(100);
            UnityEngine.Object.DestroyImmediate(pool);
            for (var i = 0; i < 100 && workers.Cast<object>().Any(w => thread.GetValue(w) != null); i++) Thread.Sleep(20);
            Assert.All(workers.Cast<object>(), w => Assert.Null(thread.GetValue(w)));
        }
    }
}
