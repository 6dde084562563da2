/*
 * Plays a source's clip through the shared uiAudioSource when one is set, otherwise on the source
 * itself; a missing source or clip plays nothing.
 */
using UnityEngine;

namespace pure.ui
{
    public static class UIManager
    {

        public static AudioSource uiAudioSource;

        public static void PlaySound(AudioSource src)
        {
            if (src && src.clip)
            {
                if (uiAudioSource)
                {
                    uiAudioSource.clip = src.clip;
                    uiAudioSource.Play();
                }
                else
                    src.Play();
            }
        }
    }
}
