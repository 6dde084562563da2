/*
 * Finds where an actor should go relative to a target. DestinyLocation stores the target, an
 * offset distance and an axis flag, and FindPosition passes them to find_position, which returns
 * the point and the resolved target object. A target given by Unity instance id must exist or a
 * UnityException is thrown; any other target is resolved through TargetObject.TryGet and yields
 * false when it is missing or null.
 */
using game.ai.entity;
using game.physic;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree
{
    public struct DestinyLocation
    {
        private static bool find_position(SceneInput input, TargetObject target, float distance, bool useAxis, out Vector3 position, out object dst)
        {
            var entity = input.host;
            Vector3 p;
            if (target.mode == TargetMode.AsignObject)
            {
                var o = GameObjectUtils.InstanceIdToObject<GameObject>(target.id);
                if (!o)
                {
                    throw new UnityException(
                        $"{entity.name} lookat no target asign at {target.id}");
                }

                position = o.transform.position;
                if (useAxis)
                {
                    // Axis mode moves only x toward the entity's side: target x 4, entity x 10,
                    // distance 2 gives sign +1 and x 6; a negative distance moves away.
                    var sign = entity.position.x > position.x ? 1 : -1;
                    position.x += distance * sign;
                }
                else
                {
                    // Otherwise the point slides along the line from target to entity: target
                    // (0,0,0), entity (3,0,4), distance 2 gives (1.2,0,1.6).
                    p = entity.position - position;
                    position = p.normalized * distance + position;
                }

                dst = o;
            }
            else
            {
                if (!target.TryGet(entity, out IMovable o) )
                {
                    dst = null;
                    position = Vector3.zero;
                    return false;
                }
                dst = o;
                if (o == null)
                {
                    position = Vector3.zero;
                    return false;
                }
                else
                {
                    position = o.position;
                    // Unlike the instance-id branch, offsets of 1e-5 or less are skipped here.
                    if (Mathf.Abs(distance) > 1e-05f)
                    {
                        if (useAxis)
                        {
                            var sign = entity.position.x > position.x ? 1 : -1;
                            position.x += distance * sign;
                        }
                        else
                        {
                            p = entity.position - position;
                            position = position + p.normalized * distance;  
                        }
                    }

                    // The offset point is passed through the target's own navScene.GetSurface, so
                    // the returned position comes from that scene rather than the raw offset.
                    if (o.navScene != null)
                    {
                        position = o.navScene.GetSurface(position);
                    }
                }
            }

            return true;
        }

        private        TargetObject _target;

        private readonly float      _distance;

        private readonly bool _axisX;

        public DestinyLocation(TargetObject target, float distance = 0f,bool axisX = false)
        {
            _target = target;
            _distance = distance;
            _axisX = axisX;
        }

        public bool FindPosition(SceneInput input, out Vector3 position, out object dst)
        {
            return find_position(input, _target, _distance, _axisX, out position, out dst);
        }
    }
}
