/*
 * Plays or stops an AudioSource found by instance id, then finishes on the first update.
 */
using pure;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:sound")]
  public sealed class SceneAct_Sound : SceneActBase
  {
    public bool play;

    public int sound;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<DefaultContext>(input);
      var req = GameObjectUtils.InstanceIdToObject<AudioSource>(sound);
      // A source that cannot be resolved is ignored.
      if (req)
      {
        if (play)
        {
          req.Play();
        }
        else
        {
          req.Stop();
        }
      }

      // FAILURE only marks the act as done, and OnUpdate returns Success regardless.
      ctx.status = CompStatus.FAILURE;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      return BehaviorStatus.Success;
    }
  }
}
