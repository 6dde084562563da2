/*
 * Positions a single bullet when its behavior-tree node starts. Each action derives a world point
 * or offset and applies it to the bullet's position, its destination, or both. The screen and
 * sight-search actions pick an absolute point: a screen fraction cast into the scene, or a random
 * entity found in sight. The ring and sector actions spread sibling bullets by their index, the
 * line action spaces them along the position–destination line, and reset-destiny re-aims the
 * destination. All the work happens in OnStart, which stores a status in the per-input context;
 * OnUpdate only maps that status to Success or Failure, and two actions always report Success.
 */
using game.ai.entity;
using game.manager;
using game.mono.range;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using pure.utils.mathTools;
using System;
using UnityEngine;
using pure.assetdb;

namespace game.ai.firefx {
    /// <summary>
    /// Takes a point given as a fraction of screen width and height and turns it into a world point
    /// for the bullet; for example (0.5, 0.5) on a 1920×1080 screen gives pixel (960, 540).
    /// </summary>
    [TreeAttribute("fxb:pos_screen", ScriptUsage.Game)]
    public sealed class BulletPosition_Screen : BulletAction {
        /// <summary>
        /// Fractions of screen width and height, not pixels.
        /// </summary>
        public Vector2 screen;
        /// <summary>
        /// Flags: CalcStart moves the bullet to the found point and CalcEnd makes it the
        /// destination; both may be set at once.
        /// </summary>
        public BulletCalcMode calcMode;

        #region Protected

        protected override void OnStart(BulletInput input, BulletOutput output) {
            Vector2 pos = new Vector2();
            pos = new Vector2(Screen.width * screen.x, Screen.height * screen.y);
            // The scene camera is used first and the main camera is the fallback; with neither,
            // the node fails and the bullet is left untouched.
            var cam = SceneCenter.mainCamera ?? Camera.main;
            var ctx = GetContext<DefaultContext>(input);
            if (!cam) {
                ctx.status = CompStatus.FAILURE;
                return;
            }
            var space = input.host.navScene;
            Vector3 hitPos;
            // With a navigation scene, the screen point is cast as a ray into it and the hit point
            // is used; without one, the camera converts the screen point directly.
            if(space!=null) {
                var ray = cam.ScreenPointToRay(pos);
                int objId;
                space.Raycast(ray, out hitPos, out objId);
            } else {
                hitPos = cam.ScreenToWorldPoint(pos);
            }

            var bullet = input.bullet;
            if ((calcMode & BulletCalcMode.CalcStart) != 0) {
                bullet.MoveTo(hitPos);
            }

            if ((calcMode & BulletCalcMode.CalcEnd) != 0) {
                bullet.destinty = hitPos;
            }
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output) {
            // Only reports the result stored by OnStart; no work continues across updates.
            return GetContext<DefaultContext>(input).status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
        #endregion
    }

    /// <summary>
    /// Moves or aims the bullet at one random entity that the host's sight search finds and that
    /// matches the type masks; with no match the bullet is left as is and the node still succeeds.
    /// </summary>
    [TreeAttribute("fxb:pos_search_in_sight", ScriptUsage.Game)]
    public sealed class BulletPosition_SearchInSight : BulletAction {
        public BulletCalcMode calcMode;

        public SightData sightData;

        public Relation relation;

        /// <summary>
        /// Bit mask; an entity is kept only if its type shares a bit with it.
        /// </summary>
        public EntityType entityType;

        /// <summary>
        /// Checked only for entities whose type includes Npc.
        /// </summary>
        public NpcType npcType;

        protected override void OnStart(BulletInput input, BulletOutput output) {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
            var bullet = input.bullet;
            var target = search_target(input);
            if(target != null) {
                if((calcMode & BulletCalcMode.CalcStart) != 0) {
                    bullet.MoveTo(target.position);
                }
                if((calcMode & BulletCalcMode.CalcEnd) != 0) {
                    bullet.destinty = target.position;
                }
            }
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output) {
            return BehaviorStatus.Success;
        }

        /// <summary>
        /// Gathers sighted candidates for the relation, filters them by the masks and returns one
        /// at random, or null when none remain.
        /// </summary>
        private IModelEntity search_target(FireFxInput input) {
            using(RecycleListVO<IModelEntity> targetList = default) {
                var host = input.host;
                var list = targetList.list;
                input.SearchTarget(SightAgent.Agent(host), sightData, relation, false, list);
                // Walks backwards so that RemoveAt does not shift entries not yet visited.
                for(int i = list.Count - 1; i >= 0; --i) {
                    var entity = list[i];
                    if((entity.entityType & entityType) == 0) {
                        list.RemoveAt(i); continue;
                    }
                    if ((entity.entityType & EntityType.Npc) != 0) {
                        if((entity.npcType & npcType)==0) list.RemoveAt(i);
                    }
                }
                if (list.Count == 0) return default;

                // Scales a random value by the count, e.g. 0.7 with 4 candidates gives index 2;
                // the clamp keeps a value of 1 or more on the last entry and a negative value on
                // the first.
                int index = (int)(input.host.nextRandom * list.Count);
                index = Math.Max(0, Math.Min(index, list.Count - 1));
                return list[index];
            }
        }
    }

    /// <summary>
    /// Places each bullet on one of numRings concentric bands between minRadius and maxRadius, with
    /// numBulletPerRing bullets per ring chosen by bullet index.
    /// </summary>
    [TreeAttribute("fxb:pos_ring", ScriptUsage.DataTree)]
    public sealed class BulletPosition_Ring : BulletAction {
        public BulletCalcMode calcMode;
        public BulletRingRadiusMode radiusMode;
        public BulletRingAngleMode angleMode;
        public float maxRadius;
        public float minRadius;
        public int numRings;
        public int numBulletPerRing;

        #region Protected

        protected override void OnStart(BulletInput input, BulletOutput output) {
            // Width of one band, e.g. radii 2 to 10 over 4 rings gives 2.
            float bandWidth = (maxRadius - minRadius) / numRings;

            var bullet = input.bullet;
            var host = input.host;

            float radius;
            switch (radiusMode) {
                case BulletRingRadiusMode.Random:
                    // Random mode ignores the bands and picks any radius between the two limits.
                    radius = Mathf.Lerp(minRadius, maxRadius, host.nextRandom);
                    break;
                case BulletRingRadiusMode.InOut: {
                        // step: start from minRadius progressing with ring count
                        float step = Mathf.Floor((float)bullet.index / numBulletPerRing);
                        // With 3 bullets per ring, index 7 is on ring 2, so in the example above
                        // its band is 6 to 8; the radius is random within that band.
                        var start = minRadius + step * bandWidth;
                        var end = start + bandWidth;
                        radius = Mathf.Lerp(start, end, host.nextRandom);
                    }
                    break;
                case BulletRingRadiusMode.OutIn: {
                        // step: start from maxRadius progressing with ring count
                        float step = numRings - Mathf.Floor((float)bullet.index / numBulletPerRing);
                        // Mirrors InOut: index 0 gets step numRings and so the outermost band,
                        // while in the example index 7 gets step 2 and band 4 to 6.
                        var start = minRadius + (step - 1) * bandWidth;
                        var end = start + bandWidth;
                        radius = Mathf.Lerp(start, end, host.nextRandom);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Spaces bullets evenly around the circle, e.g. 3 per ring gives 120 degrees, so index
            // 7 (slot 1) sits at 120 or -120 depending on direction.
            float itvl = 360f / numBulletPerRing;
            float angle;
            switch (angleMode) {
                case BulletRingAngleMode.Random:
                    angle = host.nextRandom * 360;
                    break;
                case BulletRingAngleMode.ClockWise:
                    angle = (bullet.index % numBulletPerRing) * itvl;
                    break;
                case BulletRingAngleMode.CountClockWise:
                    angle = (bullet.index % numBulletPerRing) * -itvl;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The radius along forward, rotated by the chosen angle; CalcStart shifts the bullet
            // by this offset and CalcEnd shifts the destination by the same offset.
            var off = Vector3.forward * radius;
            Rotate(ref off, angle);

            if ((calcMode & BulletCalcMode.CalcStart) != 0) {
                bullet.MoveTo(bullet.position + off);
            }
            if ((calcMode & BulletCalcMode.CalcEnd) != 0) {
                bullet.destinty += off;
            }
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output) {
            return GetContext<DefaultContext>(input).status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
        #endregion
    }

    /// <summary>
    /// Rotates the destination about the bullet's position so that sibling bullets fan out across a
    /// sector of width angle centred on startAngle; the bullet itself is not moved.
    /// </summary>
    [TreeAttribute("fxb:pos_sector", ScriptUsage.DataTree)]
    public sealed class BulletPosition_Sector : BulletAction {
        public float startAngle;
        public float angle;
        public BulletAngleMode angleMode;

        protected override void OnStart(BulletInput input, BulletOutput output) {
            float parentAngle = 0;
            var bullet = input.bullet;
            var host = input.host;
            // Any other mode leaves the angle at 0, so the destination is unchanged.
            switch (angleMode) {
                case BulletAngleMode.OneByOne:
                    var sibling = bullet.cntSibling;
                    var step = angle / sibling;
                    // Centres each bullet in its slice: angle 90 with 3 siblings gives step 30 and
                    // angles start-30, start and start+30 for indices 0, 1 and 2.
                    parentAngle = step * bullet.index + startAngle - angle * 0.5f + step * 0.5f;
                    break;
                case BulletAngleMode.Random:
                    parentAngle = Mathf.Lerp(startAngle - angle * 0.5f, startAngle + angle * 0.5f, host.nextRandom);
                    break;

            }

            var off = bullet.destinty - bullet.position;
            BulletAction.Rotate(ref off, parentAngle);
            bullet.destinty = bullet.position + off;
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output) {
            return GetContext<DefaultContext>(input).status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
    }

    /// <summary>
    /// Replaces the destination with a freshly chosen point and turns the bullet toward it before
    /// storing it; the node always succeeds.
    /// </summary>
    [TreeAttribute("fxb:pos_resetdestiny", ScriptUsage.Game)]
    public sealed class BulletPosition_ResetDestiny : BulletAction {
        public BulletDestinyResetMethod method;
        /// <summary>
        /// Used only when the host has no active current or focus target: the fallback point lies
        /// this far ahead along the host's orientation.
        /// </summary>
        public float distance;
        protected override void OnStart(BulletInput input, BulletOutput output) {
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
            var bullet = input.bullet;
            Vector3 position;
            switch (method) {
                case BulletDestinyResetMethod.TargetPos:
                    position = input.ctrl.targetPos;
                    break;
                case BulletDestinyResetMethod.Current:
                    position = this.get_target(input.host);
                    break;
                case BulletDestinyResetMethod.BulletOrient:
                    // One unit ahead along the bullet's own facing.
                    position = bullet.rotate * Vector3.forward + bullet.position;
                    break;
                default: throw new ArgumentOutOfRangeException();
            }

            UpdateRotate(position - bullet.position, bullet);
            bullet.destinty = position;
        }

        private Vector3 get_target(IModelEntity me) {
            if (me == null) return Vector3.zero;
            // The current target is preferred and host focus is the fallback; an inactive target
            // is treated as none.
            var target = me.targets.Get(TargetType.Current) ?? me.targets.Get(TargetType.HostFocus);
            if (target != null && target.active) return target.position;
            return VectorMath.Rotate(Vector3.forward, me.orientation) * distance + me.position;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output) {
            return BehaviorStatus.Success;
        }
    }

    /// <summary>
    /// Shifts a bullet from a line emitter along the line through its position and destination, by
    /// its index times a spacing.
    /// </summary>
    [TreeAttribute("fxb:pos_line", ScriptUsage.Game)]
    public sealed class BulletPosition_Line : BulletAction {
        public BulletSpaceMode spaceMode;
        #region Protected

        protected override void OnStart(BulletInput input, BulletOutput output) {
            var bullet = input.bullet;
            var cur = bullet.position;
            var dest = bullet.destinty;
            var off = cur - dest;

            var distance = off.magnitude;
            // The spacing comes from the emitter, so any other emitter type throws.
            var ctx = input.emit as BulletEmitter_Line;
            if (ctx == null) throw new Exception($"{input.emit} is not a line emitter");
            // Constant uses the emitter's fixed spacing; other modes split the current distance
            // into numParticle steps.
            float spaceOrDis = spaceMode == BulletSpaceMode.Constant ? ctx.space : distance / ctx.numParticle;

            // Normalises off by distance and scales it. For example, with the bullet at the
            // origin, the destination 10 ahead, 5 particles and index 3, the spacing is 2 and the
            // bullet moves 6 units. The move goes away from the destination, because off points
            // from the destination to the position.
            off = off * spaceOrDis * bullet.index / distance;
            bullet.MoveTo(cur + off);
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output) {
            return GetContext<DefaultContext>(input).status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }
        #endregion
    }
}
