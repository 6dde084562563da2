/*
 * Keeps only the most recently enabled AudioListener active through SoloComponent. LockSound
 * pauses all audio and disables every registered listener until UnLockSound re-enables the newest
 * one and unpauses.
 */
using System;
using UnityEngine;
using pure.refactor;

namespace game.mono.mono
{
    [Obsolete]
    public abstract class SoloAudioListner_Dll : SoloComponent<AudioListener>
    {
        [SerializeField] public AudioListener ear;

        protected override AudioListener target => ear;

        public static void LockSound()
        {
            // Audio is paused before the listeners are disabled, and UnLockSound runs these steps
            // in reverse order.
            AudioListener.pause = true;
            Lock();
        }

        public static void UnLockSound()
        {
            UnLock();
            AudioListener.pause = false;
        }
    }
}
