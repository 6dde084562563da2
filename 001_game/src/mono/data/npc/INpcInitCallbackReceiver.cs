/*
 * Receives an IModelEntity through OnNpcInit when an NPC initialises.
 */
using game.ai.entity;
namespace game.mono.data.npc {
    public interface INpcInitCallbackReceiver {
        void OnNpcInit(IModelEntity en);
    }


}
