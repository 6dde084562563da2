/*
 * Tweens an AudioSource's volume from its current value to a target over a duration, driven by the
 * tree's clock. OnStart resolves the source and either sets the volume at once or starts the
 * tween. OnUpdate samples the tween each tick and finishes when it stops. OnPause and OnResume
 * suspend and resume the tween against input.now. Context.Stop writes the final volume, resets the
 * tween and marks the context finished.
 */
using System.Runtime.ConstrainedExecution;
using pure;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using pure.utils.tween;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:soundVolumn")]
  public sealed class SceneAct_SoundVolumn : SceneActBase
  {
    public int sound;
    public TweenWrapMode wrapMode;
    public EaseType easeType;
    public float volumn;
    public int loops;
    public float duration;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      var src = GameObjectUtils.InstanceIdToObject<UnityEngine.AudioSource>(sound);

      if (!src)
      {
        ctx.status = CompStatus.FAILURE;
        return;
      }

      ctx.status = CompStatus.RUNING;
      ctx.source = src;
      // A duration at or below SceneInput.EPSILON, or quick mode, jumps straight to the target
      // volume and finishes. Otherwise, loops of -1 is mapped to int.MaxValue so the tween repeats
      // indefinitely.
      if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
        ctx.Stop(volumn);
      else
        ctx.tween.SetStartValue(src.volume)
          .SetEndValue(volumn)
          .SetDuration(duration)
          .SetEaseType(easeType)
          .SetLoopCount(loops == -1 ? int.MaxValue : loops)
          .SetLoopType(wrapMode)
          .Play(input.now);
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      if (ctx.status == CompStatus.RUNING)
      {
        // Quick mode arriving in the middle of a tween also snaps straight to the target.
        if (input.mode == ProcessMode.Quick) ctx.Stop(volumn);
        else
        {
          ctx.SetVolumn(ctx.tween.Update(input.now));
          // The target is written again on stop, so the volume ends exactly at volumn.
          if (ctx.tween.state == TweenState.STOPPED) ctx.Stop(volumn);
        }
      }

      return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
    }

    protected override void OnPause(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      if (ctx.tween != null) ctx.tween.Pause();
    }

    protected override void OnResume(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      if (ctx.tween != null) ctx.tween.Resume(input.now);
    }

    private class Context : BTContext
    {
      internal readonly TweenStruct<float> tween = new TweenStruct<float>();

      internal UnityEngine.AudioSource source;

      internal void SetVolumn(float val)
      {
        // source is null after Stop or Clean, so later samples do not touch the AudioSource.
        if (source != null) source.volume = val;
      }

      internal void Stop(float val)
      {
        SetVolumn(val);
        clear();
        status = CompStatus.FAILURE;
      }

      private void clear()
      {
        tween.Reset();
        source = null;
      }

      protected override void Clean()
      {
        base.Clean();
        clear();
      }
    }
  }
}
