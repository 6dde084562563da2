/*
 * Pauses an entry process step by step. While the StepByStep flag is set in policy, Lock and
 * Unlock track objects, and Pause halts a coroutine whenever any object is locked until nextStep
 * is set true again. With the flag clear, all three do nothing, and Pause finishes without
 * yielding.
 */
using System.Collections.Generic;
using System.Diagnostics;
using pure.ui;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace pure.assetdb {
    public static class BreakStep {
        public static EntryLogPolicy policy;
        public static bool nextStep = true;

        private static readonly HashSet<UnityEngine.Object> s_locked = new HashSet<UnityEngine.Object>();
        private static IValueField<string>  s_text;

        public static void SetText(IValueField<string> s) {
            s_text = s;
        }

        public static void Lock(UnityEngine.Object o) {
            if ((policy & EntryLogPolicy.StepByStep) != 0) {
                s_locked.Add(o);
            }
        }

        public static void Unlock(UnityEngine.Object o) {
            if ((policy & EntryLogPolicy.StepByStep) != 0) {
                s_locked.Remove(o);
            }
        }

        public static System.Collections.IEnumerator Pause(string msg) {
            if ((policy & EntryLogPolicy.StepByStep) != 0) {
                if (s_locked.Count != 0) {
                    Debug.Log("Pause: " + msg);
                    if (null != s_text) {
                        s_text.SetValue(msg);
                    }

                    // Code outside this class must set nextStep to true; until then the coroutine
                    // keeps yielding every frame.
                    nextStep = false;
                    while (!nextStep) {
                        yield return null;
                    }
                }
            }
        }
    }
}
