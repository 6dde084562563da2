/*
 * Picks a new host-focus target for an entity by scanning the scene's area-of-interest grid around
 * it. The `sight` property chooses a round sight radius, either from the scene's auto-mode setting
 * or a default of 8. `Execute` takes the square around that radius and collects candidates that
 * pass the nested `aoi_filter` predicate. It then compares them against the entity's focus list
 * for its `entityType` and sets the nearest one not already in that list as
 * `TargetType.HostFocus`.
 */
using System;
using System.Collections.Generic;
using game.mono;
using game.mono.data;
using game.mono.mono;
using game.mono.range;
using game.physic;
using pure.stateMachine;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
namespace game.ai.entity
{
    public struct FocusTargetSwitcher
    {
        public IModelEntity self;
        public bool usePlaceSetting;
        public EntityType entityType;
        public Relation relation;
        /// <summary>
        /// The radius comes from `switchFocusRange` only when `usePlaceSetting` is set and the
        /// scene has an auto setting; in every other case the radius is 8. The other arguments are
        /// the same in both branches.
        /// </summary>
        private SightData sight
        {
            get
            {
                if (usePlaceSetting)
                {
                    PlaceAutoModeSetting_Dll setting = manager.SceneCenter.autoSetting;
                    if (setting)
                    {
                        return new SightData(SightShape.Round, setting.switchFocusRange, 60, 1f, Vector3.zero);
                    }
                }
                return new SightData(SightShape.Round, 8, 60, 1f, Vector3.zero);
            }
        }
        public void Execute()
        {
            // Without a host or an AOI there is nothing to search, so the call ends and the focus
            // target is left as it is.
            if (self == null)
            {
                return;
            }

            SightData ss = sight;
            IAoi aoi = manager.SceneCenter.aoi;
            if (aoi == null)
            {
                return;
            }

            Vector3 position = self.position;
            using (RecycleListVO<IModelEntity> vos = new RecycleListVO<IModelEntity>())
            {
                List<IModelEntity> list = vos.list;
                // The AOI query takes an axis-aligned square that bounds the sight circle. For
                // example, radius 8 around a projected position (10, 20) gives a rect from (2, 12)
                // with size 16×16. The filter's `InSight` check then trims the square's corners.
                Rect r = new Rect();
                var len = Vector2.one * ss.radius;
                r.position = position.ToVec2() - len;
                r.size = len * 2;
                aoi.GetObjectInArea(in r, list, new aoi_filter
                {
                    me = self,
                    entityType = entityType,
                    sight = ss,
                    npcType = NpcType.Npc,
                    relation = relation,
                });
                // With no candidates the focus list is not touched and no target is set.
                if (list.Count == 0)
                {
                    return;
                }

                FocusList focusList = self.targets.GetFocusList(entityType);
                // `has_new` stays true only if every candidate is already in the focus list. In
                // that case the list is cleared so all candidates become eligible again, and the
                // nearest one is chosen afresh.
                bool has_new = true;
                foreach (IModelEntity modelEntity in list)
                {
                    if (!focusList.entities.Contains(modelEntity))
                    {
                        has_new = false;
                    }
                }

                if (has_new)
                {
                    focusList.entities.Clear();
                }

                IModelEntity m = null;
                float length = float.PositiveInfinity;
                // This picks the closest candidate not in the focus list. It compares squared
                // distances, which gives the same order as real distances without a square root.
                foreach (IModelEntity t in list)
                {
                    if (!focusList.entities.Contains(t))
                    {
                        Vector3 direction = t.position - self.position;
                        var distance = direction.sqrMagnitude;
                        if (distance < length)
                        {
                            m = t;
                            length = distance;
                        }
                    }
                }

                // `m` can still be null here when every candidate is in the focus list and the
                // list was not cleared. The current focus target then stays.
                if (m != null)
                {
                    self.targets.Set(TargetType.HostFocus, m);
                }
            }
        }
        /// <summary>
        /// This is the AOI predicate. It rejects the searcher itself, disposed entities, entities
        /// whose mode reports `DontSee`, entities whose type flags share no bit with `entityType`,
        /// and entities whose relation to `me` shares no bit with `relation`. Only the survivors
        /// pay for the final sight test.
        /// </summary>
        private struct aoi_filter : IAOIPredicator<IModelEntity>
        {
            internal IModelEntity me;
            internal SightData sight;
            internal Relation relation;
            internal EntityType entityType;
            internal NpcType npcType;
            public bool Check(IModelEntity m)
            {
                if (m == me)
                {
                    return false;
                }

                if (m.isDisposed)
                {
                    return false;
                }

                if (m.mode.DontSee())
                {
                    return false;
                }

                if ((m.entityType & entityType) == 0)
                {
                    return false;
                }

                // The NPC sub-type test applies only to entities that carry the `Npc` type flag.
                // Other entity types skip it.
                if ((m.entityType & EntityType.Npc) != 0)
                {
                    if ((m.npcType & npcType) == 0)
                    {
                        return false;
                    }
                }

                if ((me.GetRelationTo(m) & relation) == 0)
                {
                    return false;
                }

                return sight.InSight(me, m, SightWork.CanSee);
            }
        }
    }
}
