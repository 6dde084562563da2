using System;
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using XLua;
using pure.stateMachine;
using pure.lua;
using UnityEngine;
using UnityEngine.Scripting;

namespace dorlabex.entity.impl{
    [XLua.LuaCallCSharp]
    [pure.lua.LuaNameSpace]
    public static class EntityVisibiltyManager{
        [Flags] private enum display_setting{
            HideModel = 0x1,
            HideMonster = 0x2,
        }

        private struct EntityCandidate{
            public IModelEntity entity;
            public float distanceSquared;
        }

        private sealed class CandidateComparer : IComparer<EntityCandidate>{
            public int Compare(EntityCandidate a, EntityCandidate b){
                int result = a.distanceSquared.CompareTo(b.distanceSquared);
                if(result != 0) return result;
                return a.entity.id.CompareTo(b.entity.id);
            }
        }

        private const float HOST_MOVE_SORT_DISTANCE = 1.5f;
        private const float FORCED_SORT_INTERVAL = 2f;
        private const float EMERGENCY_FORCED_SORT_INTERVAL = 2.5f;

        private static readonly string[] s_default_hide_bones = new[]{
            "sit_pos_0",
            "main",
            "RWeapon0",
            "LWeapon0",
            "Wing",
            "Guard",
            "Soulmark",
            "shenji",
            "shenhun",
            "Extra",
        };
        private static readonly HashSet<string> s_cosmetic_bone_names = new HashSet<string>(StringComparer.OrdinalIgnoreCase){"Wing","Guard","Soulmark","shenji","shenhun","Extra"};
        private static HashSet<IModelEntity> s_players = new HashSet<IModelEntity>();
        private static HashSet<IModelEntity> s_pets = new HashSet<IModelEntity>();
        private static HashSet<IModelEntity> s_monsters = new HashSet<IModelEntity>();
        private static HashSet<IModelEntity> s_previous_players = new HashSet<IModelEntity>();
        private static HashSet<IModelEntity> s_previous_pets = new HashSet<IModelEntity>();
        private static HashSet<IModelEntity> s_previous_monsters = new HashSet<IModelEntity>();
        private static readonly HashSet<long> s_my_pets = new HashSet<long>();
        private static readonly Dictionary<IModelEntity,EntityVisualTier> s_player_tiers = new Dictionary<IModelEntity,EntityVisualTier>();
        private static readonly Dictionary<IModelEntity,EntityVisualTier> s_pet_tiers = new Dictionary<IModelEntity,EntityVisualTier>();
        private static readonly Dictionary<IModelEntity,EntityVisualTier> s_monster_tiers = new Dictionary<IModelEntity,EntityVisualTier>();
        [XLua.BlackList]public static readonly RenderCollection defaultRc = new RenderCollection();
        /*display_setting*/private static display_setting s_setting = 0;
        /*hash ids of hidden bones*/private static int[] s_hide_bone_ids;
        private static bool[] s_cosmetic_bones;
        private static bool s_players_dirty = true;
        private static bool s_pets_dirty = true;
        private static bool s_monsters_dirty = true;
        private static bool s_quality_dirty = true;
        private static bool s_started = false;
        private static float s_next_reconcile_time;
        private static readonly List<EntityCandidate> s_player_candidates = new List<EntityCandidate>();
        private static readonly List<EntityCandidate> s_pet_candidates = new List<EntityCandidate>();
        private static readonly List<EntityCandidate> s_monster_candidates = new List<EntityCandidate>();
        private static readonly CandidateComparer s_candidate_comparer = new CandidateComparer();
        private static int s_quality_profile = 5;
        private static bool s_desktop = true;
        private static bool s_emergency = false;
        private static EntityQualityBudget s_budget = EntityQualityPolicy.Resolve(5,true);
        private static string s_last_log_signature;
        private static float s_next_log_time;
        private static int s_last_logged_profile=-1;
        private static bool s_last_logged_desktop=false;
        private static Vector3 s_last_sorted_host_position;
        private static bool s_has_sorted_host_position=false;
        private static long s_last_current_target_id=long.MinValue;
        private static long s_last_focus_target_id=long.MinValue;
        private static long s_last_hover_target_id=long.MinValue;
        private static float s_next_forced_sort_time;
        static EntityVisibiltyManager(){
            configure_hide_bones(s_default_hide_bones);
        }
        public static int ActivePlayerCount { get { return s_previous_players.Count; } }
        public static int ActivePetCount { get { return s_previous_pets.Count; } }
        public static int ActiveMonsterCount { get { return s_previous_monsters.Count; } }
        public static int BudgetedEntityCount { get { return AnimationBudgetManager.ActiveStateCount; } }
        [pure.lua.LuaNameSpace]
        public static void SetDisplaySetting(int v){
            var arg = (display_setting)v;
            var dif = s_setting ^ arg;
            s_setting = arg;
            if((dif & display_setting.HideModel) != 0){
                s_players_dirty = s_pets_dirty = true;
            }
            if((dif & display_setting.HideMonster) != 0) s_monsters_dirty = true;
            if(dif != 0) s_next_reconcile_time = 0f;
        }
        [pure.lua.LuaNameSpace]
        public static void SetHideBones(string[] bones){
            configure_hide_bones(bones == null || bones.Length == 0 ? s_default_hide_bones : bones);
            s_players_dirty = true; s_next_reconcile_time=0f;
        }
        [XLua.BlackList][Preserve]
        public static void ApplyRuntimeQuality(int profile, bool desktop){
            ApplyRuntimeQuality(profile, desktop, false);
        }
        [XLua.BlackList][Preserve]
        public static void ApplyRuntimeQuality(int profile, bool desktop, bool emergency){
            profile = Math.Max(0,Math.Min(5,profile));
            emergency = !desktop && emergency && profile == 0;
            if(s_quality_profile == profile && s_desktop == desktop && s_emergency == emergency)return;
            s_quality_profile = profile;
            s_desktop = desktop;
            s_emergency = emergency;
            s_budget = EntityQualityPolicy.Resolve(emergency ? -1 : profile, desktop);
            s_quality_dirty = s_players_dirty = s_pets_dirty = s_monsters_dirty = true;
            s_next_reconcile_time = 0f;
        }
        private static void configure_hide_bones(string[] bones){
            s_hide_bone_ids = new int[bones.Length];
            s_cosmetic_bones = new bool[bones.Length];
            for(int i=0;i<bones.Length;i++){
                s_hide_bone_ids[i] = RoleBone.Hash(bones[i]);
                s_cosmetic_bones[i] = s_cosmetic_bone_names.Contains(bones[i]);
            }
        }
        private static void apply_player_masks(IModelEntity entity, EntityVisualTier tier, bool manualHide){
            if(entity == null || s_hide_bone_ids == null) return;
            var hidden = manualHide || tier == EntityVisualTier.Hidden;
            for(int i=0;i<s_hide_bone_ids.Length;i++){
                var mask = hidden || tier == EntityVisualTier.Simplified && s_cosmetic_bones[i];
                entity.shaderCollection.SetMask(s_hide_bone_ids[i], mask ? RenderMask.Masked : RenderMask.None);
            }
        }
        private static int apply_player_tier(IModelEntity entity, EntityVisualTier tier, bool force){
            bool manual_hide = !entity.isHost && (s_setting & display_setting.HideModel) != 0;
            var applied = manual_hide ? EntityVisualTier.Hidden : tier;
            int animators = AnimationBudgetManager.Apply(entity, applied);
            EntityVisualTier previous;
            if(force || !s_player_tiers.TryGetValue(entity, out previous) || previous != applied){
                apply_player_masks(entity, applied, manual_hide);
                s_player_tiers[entity] = applied;
            }
            return animators;
        }
        private static int apply_pet_tier(IModelEntity entity, EntityVisualTier tier, bool force){
            bool manual_hide = !s_my_pets.Contains(entity.id) && (s_setting & display_setting.HideModel) != 0;
            var applied = manual_hide ? EntityVisualTier.Hidden : tier;
            int animators = AnimationBudgetManager.Apply(entity, applied);
            EntityVisualTier previous;
            if(force || !s_pet_tiers.TryGetValue(entity, out previous) || previous != applied){
                entity.shaderCollection.mask = applied == EntityVisualTier.Hidden ? RenderMask.Masked : RenderMask.None;
                s_pet_tiers[entity] = applied;
            }
            return animators;
        }
        private static int apply_monster_tier(IModelEntity entity, EntityVisualTier tier, bool force, bool protectedMonster){
            bool manual_hide = !protectedMonster && (s_setting & display_setting.HideMonster) != 0;
            var applied = manual_hide ? EntityVisualTier.Hidden : tier;
            int animators = AnimationBudgetManager.Apply(entity, applied);
            EntityVisualTier previous;
            if(force || !s_monster_tiers.TryGetValue(entity, out previous) || previous != applied){
                entity.shaderCollection.mask = applied == EntityVisualTier.Hidden ? RenderMask.Masked : RenderMask.None;
                s_monster_tiers[entity] = applied;
            }
            return animators;
        }
        private static void Update(){
            float now = Time.unscaledTime;
            bool force_pass = s_players_dirty || s_pets_dirty || s_monsters_dirty || s_quality_dirty;
            if(!force_pass && now < s_next_reconcile_time) return;
            s_next_reconcile_time = now + s_budget.reconcileInterval;
            s_players.Clear(); s_pets.Clear(); s_monsters.Clear();
            foreach(var et in EntityManager.everyOne){
                var modelentity = et as IModelEntity;if(modelentity == null) continue;
                var type = modelentity.entityType;
                if((type & EntityType.Player) != 0) s_players.Add(modelentity);
                if((type & EntityType.Npc) != 0 && (modelentity.npcType & NpcType.Pet) != 0) s_pets.Add(modelentity);
                if((type & EntityType.Npc) != 0 && (modelentity.npcType & NpcType.Npc) != 0) s_monsters.Add(modelentity);
            }
            var host = SceneCenter.followTarget as IModelEntity;
            IModelEntity current_target = host == null ? null : host.targets.Get(TargetType.Current);
            IModelEntity focus_target = host == null ? null : host.targets.Get(TargetType.HostFocus);
            Vector3 host_position = host == null ? Vector3.zero : host.position;
            long current_id = entity_id(current_target);
            long focus_id = entity_id(focus_target);
            long hover_id = entity_id(EntityManager.entityUnderMouse);
            bool same_tracked_entities = current_id == s_last_current_target_id
                && focus_id == s_last_focus_target_id
                && hover_id == s_last_hover_target_id;
            bool host_near_sorted = s_has_sorted_host_position
                && (host_position - s_last_sorted_host_position).sqrMagnitude < HOST_MOVE_SORT_DISTANCE * HOST_MOVE_SORT_DISTANCE;
            bool same_entity_set = s_players.SetEquals(s_previous_players)
                && s_pets.SetEquals(s_previous_pets)
                && s_monsters.SetEquals(s_previous_monsters);
            if(!force_pass && same_entity_set && same_tracked_entities && host_near_sorted && now < s_next_forced_sort_time){
                s_players.Clear(); s_pets.Clear(); s_monsters.Clear();
                return;
            }
            s_player_candidates.Clear();
            int fullPlayers = 0, simplifiedPlayers = 0, hiddenPlayers = 0, protectedPlayers = 0, animators = 0;
            bool player_force = s_players_dirty || s_quality_dirty;
            foreach(var player in s_players){
                if(is_priority_player(player, host, current_target, focus_target)){
                    protectedPlayers++;
                    fullPlayers++;
                    animators += apply_player_tier(player, EntityVisualTier.Full, player_force);
                }else{
                    s_player_candidates.Add(new EntityCandidate{entity=player,distanceSquared=distance_squared(player,host_position)});
                }
            }
            s_player_candidates.Sort(s_candidate_comparer);
            for(int i=0;i<s_player_candidates.Count;i++){
                var tier = i < s_budget.fullPlayers ? EntityVisualTier.Full : i < s_budget.visiblePlayers ? EntityVisualTier.Simplified : EntityVisualTier.Hidden;
                if(tier == EntityVisualTier.Full) fullPlayers++;
                else if(tier == EntityVisualTier.Simplified) simplifiedPlayers++; else hiddenPlayers++;
                animators += apply_player_tier(s_player_candidates[i].entity, tier, player_force);
            }

            s_pet_candidates.Clear();
            int fullPets = 0, simplifiedPets = 0, hiddenPets = 0, protectedPets = 0;
            bool pet_force = s_pets_dirty || s_quality_dirty;
            foreach(var pet in s_pets){
                if(is_priority_pet(pet, host, current_target, focus_target)){
                    protectedPets++;
                    fullPets++;
                    animators += apply_pet_tier(pet, EntityVisualTier.Full, pet_force);
                }else{
                    s_pet_candidates.Add(new EntityCandidate{entity=pet,distanceSquared=distance_squared(pet,host_position)});
                }
            }
            s_pet_candidates.Sort(s_candidate_comparer);
            for(int i=0;i<s_pet_candidates.Count;i++){
                var tier = i < s_budget.fullPets ? EntityVisualTier.Full : i < s_budget.visiblePets ? EntityVisualTier.Simplified : EntityVisualTier.Hidden;
                if(tier == EntityVisualTier.Full) fullPets++;
                else if(tier == EntityVisualTier.Simplified) simplifiedPets++; else hiddenPets++;
                animators += apply_pet_tier(s_pet_candidates[i].entity, tier, pet_force);
            }

            s_monster_candidates.Clear();
            int fullMonsters = 0, simplifiedMonsters = 0, hiddenMonsters = 0, protectedMonsters = 0;
            bool monster_force = s_monsters_dirty || s_quality_dirty;
            foreach(var monster in s_monsters){
                if(is_priority_monster(monster, host, current_target, focus_target)){
                    protectedMonsters++;
                    fullMonsters++;
                    animators += apply_monster_tier(monster, EntityVisualTier.Full, monster_force, true);
                }else{
                    s_monster_candidates.Add(new EntityCandidate{entity=monster,distanceSquared=distance_squared(monster,host_position)});
                }
            }
            s_monster_candidates.Sort(s_candidate_comparer);
            for(int i=0;i<s_monster_candidates.Count;i++){
                var tier = i < s_budget.fullMonsters ? EntityVisualTier.Full : i < s_budget.visibleMonsters ? EntityVisualTier.Simplified : EntityVisualTier.Hidden;
                if(tier == EntityVisualTier.Full) fullMonsters++;
                else if(tier == EntityVisualTier.Simplified) simplifiedMonsters++; else hiddenMonsters++;
                animators += apply_monster_tier(s_monster_candidates[i].entity, tier, monster_force, false);
            }

            restore_removed(s_previous_players, s_players, true);
            restore_removed(s_previous_pets, s_pets, false);
            restore_removed_monsters(s_previous_monsters, s_monsters);
            swap(ref s_players, ref s_previous_players);
            swap(ref s_pets, ref s_previous_pets);
            swap(ref s_monsters, ref s_previous_monsters);
            s_players_dirty = false; s_pets_dirty = false; s_monsters_dirty = false; s_quality_dirty = false;
            s_last_sorted_host_position = host_position;
            s_has_sorted_host_position = host != null;
            s_last_current_target_id = current_id;
            s_last_focus_target_id = focus_id;
            s_last_hover_target_id = hover_id;
            s_next_forced_sort_time = now + (s_emergency ? EMERGENCY_FORCED_SORT_INTERVAL : FORCED_SORT_INTERVAL);
            log_budget(protectedPlayers,fullPlayers,simplifiedPlayers,hiddenPlayers,protectedPets,fullPets,simplifiedPets,hiddenPets,protectedMonsters,fullMonsters,simplifiedMonsters,hiddenMonsters,animators);
        }
        private static bool is_priority_player(IModelEntity player, IModelEntity host, IModelEntity currentTarget, IModelEntity focusTarget){
            if(host == null || player == null || player == host || player == currentTarget || player == focusTarget || player == EntityManager.entityUnderMouse)
                return true;
            if(LuaManager.inited){
                try{ if(game.lua.BridgeRelation.IsTeamMember(player.id)) return true; }catch{}
            }
            return (host.GetRelationTo(player) & Relation.Enemy) != 0;
        }
        private static bool is_priority_pet(IModelEntity pet, IModelEntity host, IModelEntity currentTarget, IModelEntity focusTarget){
            if(host == null || pet == null || s_my_pets.Contains(pet.id) || pet == currentTarget || pet == focusTarget || pet == EntityManager.entityUnderMouse)
                return true;
            var owner = pet.targets.Get(TargetType.Follow);
            return owner != null && is_priority_player(owner, host, currentTarget, focusTarget);
        }
        private static bool is_priority_monster(IModelEntity monster, IModelEntity host, IModelEntity currentTarget, IModelEntity focusTarget){
            if(host == null || monster == null || monster == currentTarget || monster == focusTarget || monster == EntityManager.entityUnderMouse)
                return true;
            var aux = monster.data as Aux_Npc;if(aux == null) return false;
            try{
                var t = aux.monsterType;
                return t == MonsterType.Elite || t == MonsterType.Boss;
            }catch{ return false; }
        }
        private static float distance_squared(IModelEntity entity, Vector3 origin){
            return (entity.position - origin).sqrMagnitude;
        }
        private static long entity_id(IModelEntity entity){
            return entity == null ? long.MinValue : entity.id;
        }
        private static void restore_removed(HashSet<IModelEntity> previous, HashSet<IModelEntity> current, bool player){
            foreach(var entity in previous){
                if(!current.Contains(entity)){
                    AnimationBudgetManager.Remove(entity);
                    if(player){
                        apply_player_masks(entity, EntityVisualTier.Full, false);
                        s_player_tiers.Remove(entity);
                    }else{
                        if(entity != null)entity.shaderCollection.mask = RenderMask.None;
                        s_pet_tiers.Remove(entity);
                    }
                }
            }
        }
        private static void restore_removed_monsters(HashSet<IModelEntity> previous, HashSet<IModelEntity> current){
            foreach(var entity in previous){
                if(!current.Contains(entity)){
                    AnimationBudgetManager.Remove(entity);
                    if(entity != null)entity.shaderCollection.mask = RenderMask.None;
                    s_monster_tiers.Remove(entity);
                }
            }
        }
        private static void swap(ref HashSet<IModelEntity> current, ref HashSet<IModelEntity> previous){
            var temp=previous;previous=current;current=temp;
        }
        private static void log_budget(int protectedPlayers,int fullPlayers,int simplifiedPlayers,int hiddenPlayers,
                                      int protectedPets,int fullPets,int simplifiedPets,int hiddenPets,
                                      int protectedMonsters,int fullMonsters,int simplifiedMonsters,int hiddenMonsters,
                                      int animators){
#if UNITY_EDITOR || DEVELOPMENT_BUILD
            string next_signature = protectedPlayers+","+fullPlayers+","+simplifiedPlayers+","+hiddenPlayers+","+
                protectedPets+","+fullPets+","+simplifiedPets+","+hiddenPets+","+
                protectedMonsters+","+fullMonsters+","+simplifiedMonsters+","+hiddenMonsters+","+animators+","+
                s_quality_profile+","+s_desktop;
            float now = Time.unscaledTime;
            bool profileChanged = s_quality_profile != s_last_logged_profile
                || s_desktop != s_last_logged_desktop;
            if(!profileChanged && (next_signature == s_last_log_signature || now < s_next_log_time)) return;
            s_last_log_signature = next_signature;
            s_next_log_time = now + (profileChanged ? 0.5f : 5f);
            s_last_logged_profile = s_quality_profile;
            s_last_logged_desktop = s_desktop;
            UnityEngine.Debug.Log(
                "[Quality] 角色分层 本人"+protectedPlayers+
                " 队伍/目标"+fullPlayers+" 附近"+simplifiedPlayers+" 简化"+hiddenPlayers+
                " | 宠物 无模型"+hiddenPets+
                " | 怪物 可见"+fullMonsters+" 附近"+simplifiedMonsters+" 简化"+hiddenMonsters+
                " | 画质等级 "+s_quality_profile+" 平台"+(s_desktop ? "电脑":"手机")
            );
#endif
        }
        [pure.lua.LuaNameSpace]
        public static void Start(){
            EntityManager.onLateUpdate -= Update;
            EntityManager.onLateUpdate += Update;
            if(!s_started){
                EntityManager.ClearCallback -= on_entity_clear;
                EntityManager.ClearCallback += on_entity_clear;
                s_started=true;
            }
            s_players_dirty = true; s_pets_dirty = true; s_monsters_dirty = true; s_quality_dirty = true;
            s_next_reconcile_time=0f;
        }
        private static void on_entity_clear(){
            AnimationBudgetManager.Reset();
            s_players.Clear(); s_pets.Clear(); s_monsters.Clear();
            s_previous_players.Clear(); s_previous_pets.Clear(); s_previous_monsters.Clear();
            s_player_tiers.Clear(); s_pet_tiers.Clear(); s_monster_tiers.Clear();
            s_players_dirty=true;s_pets_dirty=true;s_monsters_dirty=true;s_quality_dirty=true;
            s_next_reconcile_time=0f;s_last_log_signature=null;s_next_log_time=0f;
            s_last_logged_profile=-1;s_has_sorted_host_position=false;
            s_last_current_target_id=long.MinValue;s_last_focus_target_id=long.MinValue;
            s_last_hover_target_id=long.MinValue;s_next_forced_sort_time=0f;
        }
        [pure.lua.LuaNameSpace]
        public static void AddPet(long id){if(s_my_pets.Add(id)){s_pets_dirty=true;s_next_reconcile_time=0f;}}
        [pure.lua.LuaNameSpace]
        public static void RemovePet(long id){if(s_my_pets.Remove(id)){s_pets_dirty=true;s_next_reconcile_time=0f;}}
        [XLua.BlackList]
        public static void SetMyPetList(long[] ids){
            foreach(var id in ids)if(s_my_pets.Add(id)){s_pets_dirty=true;s_next_reconcile_time=0f;}
        }
    }
}
