/*
 * Plays a clip when the entity's action mode changes into the configured mode. Optionally, this
 * happens only when the animator's AttackMode value agrees with attackMode. Draw calls
 * update_mode, which calls play; play rate-limits by interval, rolls a chance and then starts a
 * coroutine. That coroutine waits one frame, plays after a random delay and clears _playing once
 * the clip should have ended.
 */
using System.Collections;
using game.ai.entity;
using game.mono.data;
using pure.utils.animation;
using UnityEngine;

namespace mono.model
{
    /// <summary>
    /// 某些状态下的音效
    /// </summary>
    public class StateSound : MonoBehaviour, IRendererModifier
    {
        //发生几率
        public float possible = 0.3f;

        //发生的间隔
        public float interval = 1f;

        public ActionMode mode;
        public AudioSource source;
        public AudioClip clip;
        
        public bool attackMode;
        public bool consideAttackMode;

        public Vector2 delay;

        /// <summary>
        /// This is the last mode accepted, so a sound can trigger only on a transition, never while
        /// a mode persists.
        /// </summary>
        private ActionMode _mode;

        private IModelEntity _entity;

        private Coroutine _playing;
        private float _playtime;

        void IRendererModifier.SetEntity(IModelEntity entity)
        {
            _entity = entity;
        }

        protected void OnDisable()
        {
            // Stopping the coroutine and clearing _playing lets play start again after the object
            // is re-enabled.
            StopAllCoroutines();
            _playing = null;
        }

        protected void OnEnable()
        {
        }

        IEnumerator play_sournd()
        {
            yield return null;

            source.clip = clip;
            // A random point between delay.x and delay.y; with (0, 1) and a random value of 0.4,
            // the delay is 0.4 seconds.
            var del = Mathf.Lerp(delay.x, delay.y, Random.value);
            source.PlayDelayed(del);

            // The end time counts the delay plus the clip length in unscaled time, so pausing the
            // time scale does not stretch the wait.
            var due = Time.unscaledTime + clip.length + del;
            while (true)
            {
                if (Time.unscaledTime > due)
                    break;
                yield return null;
            }
            _playing = null;
        }

        private void play()
        {
            if (_playing != null)
                return;

            if (!clip || !source)
                return;

            if (Time.time < _playtime)
                return;
            // The interval is used up before the chance roll, so a failed roll still blocks play
            // until the interval has passed.
            _playtime = Time.time + interval;

            // With possible 0.3, any random value above 0.3 skips, so the sound plays on roughly
            // 30% of tries.
            if (Random.value > possible)
                return;

            _playing = StartCoroutine(play_sournd());
        }

        private void update_mode()
        {
            if (_entity is null)
                return;
            var mode = _entity.mode;
            if (mode == _mode)
                return;

            // On a mismatch, _mode is not updated, so the same change is checked again on the next
            // Draw.
            if (consideAttackMode)
              if ((int) _entity.animCollection.main[AnimatorType.AttackMode].value != 0 != attackMode)
                return;

            _mode = mode;
            // The local mode is the entity's; this.mode is the configured trigger mode.
            if (_mode != this.mode)
                return;

            play();
        }

        void IRendererModifier.Draw(RendererCore render, bool focus, bool selected)
        {
            update_mode();
        }
    }
}
