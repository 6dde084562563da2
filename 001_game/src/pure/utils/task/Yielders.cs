using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.task
{
    /// <summary>
    /// Shared yield instructions, so coroutines that wait the same time reuse one object.
    /// </summary>
    public static class Yielders
    {
        private static readonly Dictionary<float, WaitForSeconds> s_seconds = new Dictionary<float, WaitForSeconds>();

        public static WaitForSeconds GetWaitForSeconds(float seconds)
        {
            if (!s_seconds.TryGetValue(seconds, out var w))
            {
                w = new WaitForSeconds(seconds);
                s_seconds.Add(seconds, w);
            }
            return w;
        }
    }
}
