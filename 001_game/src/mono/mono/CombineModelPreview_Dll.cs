using System;
using System.Collections.Generic;
using game.ai.entity;
using game.ui;
using pure.assetdb;
using pure.scene.asset;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// A model put together from render slots inside a UI space, whose skills are the
    /// PortraitSkill_Dll components on it that are triggered ByCombineMode, in their order.
    /// </summary>
    public abstract class CombineModelPreview_Dll : MonoBehaviour
    {
        /// <summary>
        /// Told when a played skill completes.
        /// </summary>
        [NonSerialized] public ISpaceSkillListener skillListener;

        private GameObject _main;
        private readonly List<GameObject> _parts = new List<GameObject>();
        private PortraitSkill_Dll _playing;

        /// <summary>
        /// The main slot replaces the model, bone and aux slots hang their prefab on the main
        /// model's bone (on the preview when the bone is not found), an animation slot sets the
        /// int parameter numbered prefab.m2 to prefab.m3. Slots without a prefab are skipped.
        /// </summary>
        public void ChangeRenderer(RenderSlot[] slots)
        {
            if (slots == null) return;
            foreach (var slot in slots)
            {
                if (!slot.Available()) continue;
                var d = slot.rdisplay;
                if (d == RenderDisplay.DisplayAnimation)
                {
                    var animator = _main ? _main.GetComponentInChildren<Animator>() : null;
                    if (animator) animator.SetInteger((int) slot.prefab.m2, (int) slot.prefab.m3);
                    continue;
                }
                if ((d & (RenderDisplay.DisplayMain | RenderDisplay.DisplayAux | RenderDisplay.DisplayBone)) == 0) continue;
                var model = load(slot);
                if (!model) continue;
                if (d == RenderDisplay.DisplayMain)
                {
                    clear_models();
                    _main = model;
                    model.transform.SetParent(transform, false);
                }
                else
                {
                    _parts.Add(model);
                    model.transform.SetParent(find_bone(slot.bone) ?? transform, false);
                }
                model.transform.SetLayerRecusive(gameObject.layer);
                GameObjectUtils.SetActive(model, true);
            }
        }

        /// <summary>
        /// Plays the skill at skillIndex on the model; one still playing is stopped first.
        /// </summary>
        public void Play(int skillIndex)
        {
            stop_skill();
            var skills = get_skills();
            if (skillIndex < 0 || skillIndex >= skills.Count)
            {
                GlobalLogger.Error($"{name} has no skill at {skillIndex}");
                return;
            }
            _playing = skills[skillIndex];
            _playing.onComplete.AddListener(on_skill_complete);
            _playing.StartAction(_main ? _main : gameObject, transform);
        }

        /// <summary>
        /// The skill at fxIndex plays the fire tree fx from now on.
        /// </summary>
        public void SetFxAt(int fxIndex, string fx)
        {
            var skills = get_skills();
            if (fxIndex < 0 || fxIndex >= skills.Count)
            {
                GlobalLogger.Error($"{name} has no skill at {fxIndex}");
                return;
            }
            skills[fxIndex].firefx = fx;
            skills[fxIndex].fxRoot = null;
        }

        private List<PortraitSkill_Dll> get_skills()
        {
            var ret = new List<PortraitSkill_Dll>();
            foreach (var s in GetComponents<PortraitSkill_Dll>())
            {
                if (s.triggerType == PortraitSkill_Dll.SkillTrigger.ByCombineMode) ret.Add(s);
            }
            return ret;
        }

        private void on_skill_complete()
        {
            stop_skill();
            skillListener?.onComplete();
        }

        private void stop_skill()
        {
            if (_playing == null) return;
            _playing.onComplete.RemoveListener(on_skill_complete);
            _playing.StopAction();
            _playing = null;
        }

        private static GameObject load(RenderSlot slot)
        {
            var loader = new PrefabLoader();
            var e = loader.Read(slot.prefab, AssetLife.SceneLife);
            while (e.MoveNext())
            {
            }
            return loader.prefab ? GameObjectPool.Get(loader.prefab, LifeMode.SceneLife) : null;
        }

        private Transform find_bone(int bone)
        {
            if (!_main) return null;
            foreach (var b in _main.GetComponentsInChildren<FbxBone_Dll>())
            {
                if (b && RoleBone.Hash(b.name) == bone) return b.transform;
            }
            return null;
        }

        private void clear_models()
        {
            foreach (var p in _parts)
            {
                if (p) GameObjectPool.Back(p);
            }
            _parts.Clear();
            if (_main) GameObjectPool.Back(_main);
            _main = null;
        }

        protected virtual void OnDisable()
        {
            stop_skill();
            clear_models();
        }
    }
}
