using game.ai.firefx;
using game.mono.data;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.entity
{
    /// <summary>
    /// The entrance of a summon whose summon node has child acts: those acts run on the summon,
    /// and when they end the summon shows itself, becomes interactive, goes idle and starts its
    /// machine.
    /// </summary>
    public sealed class Aux_SummonEnter : Aux_FxBranchRunner
    {
        private readonly CpxController _control;

        public Aux_SummonEnter(FireFxAct_Summon tree, FireFxRoot root, CpxController control, IModelEntity host)
            : base(root, tree)
        {
            _control = control;
            onTreeComplete = appear;
        }

        private void appear(IModelEntity entity)
        {
            entity.visible = true;
            entity.interactive = true;
            foreach (var r in entity.GetComponentsInChildren<Renderer>())
            {
                r.enabled = true;
            }

            entity.mode = ActionMode.Idle;
            entity.runtimeController.ChangeSource(_control);
        }
    }
}
