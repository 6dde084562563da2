/*
 * Receives a hotfix exception's condition, its stack trace text and the Unity log type.
 */
using UnityEngine;

namespace pure.scene {
    public delegate void HotfixExceptionCallback(string condition, string trackBack, LogType type);
}
