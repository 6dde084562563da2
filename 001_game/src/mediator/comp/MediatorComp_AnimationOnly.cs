/*
 * Plays one Animation when the panel shows and hides the panel when it ends. The constructor takes
 * the Animation from the mediator itself, or from the child named in the setting, and logs an
 * error if none is found. Playback runs as a scene-life coroutine started at the show phase.
 */
using System.Collections;
using game.mediator.enums;
using game.mediator.setting;
using pure.utils.animation;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace game.mediator.comp
{
    internal class MediatorComp_AnimationOnly : MediatorCompCore
    {
        private readonly Animation _anim;

        internal MediatorComp_AnimationOnly(MediatorCore               mediator,
                                            PanelSetting_AnimationOnly setting) : base(mediator, setting)
        {
            if(string.IsNullOrEmpty(setting.animation))
            {
                _anim = mediator.GetComponent<Animation>();
            }
            else
            {
                var t = (Transform)mediator.FindChild(setting.animation);
                _anim = t ? t.GetComponent<Animation>() : null;
            }

            if(!_anim)
            {
                GlobalLogger.Error(string.Format("{0} error : {1} has not animation {2}",
                                                 this, mediator, setting.animation));
            }
        }

        public override void OnShow(object obj, object   position, ShowHidePhase phase)
        {
            if(phase == showPhase)
            {
                CoroutineTask.StartCoroutine(_anim, play_animation(), LifeMode.SceneLife);
            }
        }

        /// <summary>
        /// Steps the animation's play process once per frame, then hides; with no Animation it
        /// waits on CoroutineTask.Delay(1) instead, so the panel still closes.
        /// </summary>
        private IEnumerator play_animation()
        {
            var e = _anim ? _anim.PlayProcess(PlayMode.StopAll) : CoroutineTask.Delay(1);
            while(e.MoveNext())
            {
                yield return null;
            }

            mediator.Hide();
        }
    }
}
