/*
 * Applies a batch of render slots to the entity with the given id. Each slot's display kind picks
 * where it goes: an aux entry or the main slot of the Main bone, the main slot of its own bone, or
 * an animator integer. An unknown kind throws after earlier slots were already applied.
 */
using game.manager;
using pure.utils.animation;
using pure.utils.debug;

namespace game.ai.entity
{
    public struct ChangeRender
    {
        public void Call(long id, RenderSlot[] slots)
        {
            var en = EntityManager.Find<IModelEntity>(id);
            if (en == null)
            {
                GlobalLogger.Warn($"entity {id} lost");
                return;
            }

            var render = en.renderCollection;
            for (var i = 0; i < slots.Length; i++)
            {
                var slot = slots[i];
                switch ((RenderDisplay) slot.display)
                {
                    case RenderDisplay.DisplayNone:
                        break;
                    case RenderDisplay.DisplayAux:
                        // The slot's bone is used as the aux key inside the Main bone's render
                        // set.
                        render[RoleBone.Main][slot.bone] = slot;
                        break;
                    case RenderDisplay.DisplayBone:
                        render[slot.bone].main = slot;
                        break;
                    case RenderDisplay.DisplayMain:
                        render[RoleBone.Main].main = slot;
                        break;
                    case RenderDisplay.DisplayAnimation:
                        var mode = (int) slot.prefab.m2;
                        // m2 names the animator parameter, with 0 falling back to WeaponMode, and
                        // m3 supplies the value.
                        if (mode == 0) mode = AnimatorType.WeaponMode;
                        new AnimatorSetJob().SetInt(en, mode, (int) slot.prefab.m3);
                        break;
                    case RenderDisplay.DisplayInstance:
                        render[RoleBone.Main].main = slot;
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }
    }
} 
