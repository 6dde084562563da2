using System;
using System.Threading;

using pure.utils.memory;
using UnityEngine;

namespace pure.utils.task
{
#if UNITY_EDITOR
    using UnityEditor;
    public static class EditorPlayMode
    {
        public static bool isPlaying { get; private set; } = EditorApplication.isPlaying;
        public static Action OnPlayModeChanged;
        
    }
#else
    public static class EditorPlayMode
    {
        public static bool isPlaying { get; private set; }
        public static Action OnPlayModeChanged;
    }
#endif
}

namespace pure.utils.task
{
    public readonly struct SynchronizationContextAwaiter:System.Runtime.CompilerServices.INotifyCompletion
    {
        readonly SynchronizationContext _ctx;
        public SynchronizationContextAwaiter(SynchronizationContext ctx)
        {
            _ctx = ctx;
        }
        public bool IsCompleted { get { return _ctx == SynchronizationContext.Current; } } 
        public void OnCompleted(Action continuation) =>  
            _ctx.Post(post_callback, continuation); 
        public void GetResult() { }
        static readonly SendOrPostCallback post_callback = state =>
        {
            Debug.Log("post callback: " + Thread.CurrentThread.ManagedThreadId);
            ((Action)state)();
        };
    }
}
