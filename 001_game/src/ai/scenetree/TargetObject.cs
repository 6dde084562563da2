/*
 * Names a target for AI scene-tree code as a serializable mode and id pair, and resolves it at run
 * time against a host entity. TryGet picks the object by mode: the scene's follow target, an
 * object found by instance id, one of the host's targets, an NPC's entity or the host itself. The
 * generic and position lookups both build on it.
 */
using System;
using game.ai.entity;
using game.manager;
using game.mono.data.npc;
using pure.refactor;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree {

    [SerializeStruct]
    public struct TargetObject {

        public TargetMode mode;

        public int id;

        public override bool Equals(object obj) {
            if (obj is TargetObject) {
                var v = (TargetObject) obj;
                // Equals defers to ==, so equality and hashing both use mode and id together.
                return v == this;
            }

            return false;
        }

        public static bool operator ==(TargetObject lhs, TargetObject rhs) {
            return lhs.mode == rhs.mode && lhs.id == rhs.id;
        }

        public static bool operator !=(TargetObject lhs, TargetObject rhs) {
            return !(lhs == rhs);
        }

        public override int GetHashCode() {
            // Multiplication binds before XOR, e.g. mode 2, id 5 gives 794 ^ 5 = 799.
            return (int) this.mode * 397 ^ this.id;
        }

        public bool TryGet(IModelEntity host, out object obj) {
            obj = null;

            switch (this.mode) {
                case TargetMode.Host: {
                    obj = SceneCenter.followTarget;
                    break;
                }
                case TargetMode.AsignObject: {
                    // Only this case and AsignNpc read id, as a Unity instance id.
                    obj = GameObjectUtils.InstanceIdToObject<GameObject>(this.id);
                    break;
                }
                case TargetMode.CurrentTarget: {
                    obj = host.targets.Get(TargetType.Current);
                    break;
                }
                case TargetMode.MyFollowTarget: {
                    obj = host.targets.Get(TargetType.Follow);
                    break;
                }

                case TargetMode.AsignNpc: {
                    var npc = GameObjectUtils.InstanceIdToObject<NpcInstance_Dll>(this.id);
                    // The Unity bool test also treats a destroyed NPC as missing.
                    obj = npc ? npc.entity : null;
                    break;
                }
                case TargetMode.Self: {
                    obj = host;
                    break;
                }
                default:
                    // An unknown mode throws instead of returning false.
                    throw new ArgumentOutOfRangeException();
            }

            // Success depends only on a non-null result, whatever the mode.
            return obj != null;
        }

        public bool TryGet<T>(IModelEntity host, out T obj)
        {
            // Fails when nothing resolves or the object is not a T; obj is then default.
            if (this.TryGet(host, out var tmp) && tmp is T v)
            {
                obj = v;
                return true;
            }

            obj = default;
            return false;
        }

        public bool TryGetPosition(IModelEntity host, out Vector3 p)
        {
            p = Vector3.zero;
            if (!this.TryGet(host, out var obj)) return false;
            // A GameObject gives its transform position, an IMovable its own position, and any
            // other type fails with p left at zero.
            var go = obj as GameObject;
            if (go == null)
            {
                if (obj is physic.IMovable mb)
                {
                    p = mb.position;
                    return true;
                }

                return false;
            }
            p = go.transform.position;
            return true;
        }
    }

}
