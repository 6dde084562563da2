/*
 * Hands the asset and the follow node to a PlaySoundJob for the host, then finishes with Success
 * on every update.
 */
using pure;
using game.ai.entity;
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:soundSource")]
  public sealed class SceneAct_SoundSource : SceneActBase
  {
    public string asset;
    /// <summary>
    /// 跟随节点
    /// </summary>
    public string soundPart;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<DefaultContext>(input);
      // The job is fired and not tracked, so the act never waits for the sound.
      new PlaySoundJob().Call(input.host, soundPart, this.asset);
      ctx.status = CompStatus.FAILURE;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      return BehaviorStatus.Success;
    }
  }
}
