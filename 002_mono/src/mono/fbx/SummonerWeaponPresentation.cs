/*
 * Keeps a character's left-hand effect on the left-hand bone and, while a weapon sits under the
 * left socket, hides that weapon's renderers and shows the hand and body effects instead. OnEnable
 * and LateUpdate first give the Animator the fallback controller if it has none, then find the
 * hand and socket bones by exact name, then apply the presentation. Renderers this component
 * disables are tracked in a set, so they can be turned back on when the offhand changes or the
 * component is disabled. rendererBuffer is scratch space shared by FindEquippedOffhand and
 * UpdatePresentation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace mono.fbx
{
    /// <summary>
    /// Posiciona o efeito original no ponto da mão esquerda visível e oculta
    /// os renderers da arma secundária equipada no socket enquanto ela existir.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class SummonerWeaponPresentation : MonoBehaviour
    {
        /// <summary>
        /// Each of these names must match exactly one transform under this object, including
        /// itself, or the lookup yields null.
        /// </summary>
        private const string LeftHandName = "Bip01 L Hand";
        private const string LeftSocketName = "LWeapon0";
        /// <summary>
        /// Applied as a uniform local scale, so the hand effect is kept at (3, 3, 3).
        /// </summary>
        public const float HandEffectScale = 3f;

        [SerializeField] private GameObject handEffect;
        [SerializeField] private GameObject bodyEffect;
        [SerializeField] private RuntimeAnimatorController fallbackController;

        private Transform leftHand;
        private Transform leftSocket;
        private Transform currentOffhand;
        private Animator animator;
        /// <summary>
        /// Reused scratch list that is cleared before every fill; UpdatePresentation overwrites
        /// what FindEquippedOffhand left in it.
        /// </summary>
        private readonly List<Renderer> rendererBuffer = new(8);
        /// <summary>
        /// Only renderers this component disabled itself are re-enabled later, so renderers that
        /// were already off stay off.
        /// </summary>
        private readonly HashSet<Renderer> hiddenOffhandRenderers = new();
        /// <summary>
        /// Never reset, so the missing-bone error is logged at most once per component instance.
        /// </summary>
        private bool bindingErrorLogged;

        public GameObject HandEffect => handEffect;
        public GameObject BodyEffect => bodyEffect;
        public RuntimeAnimatorController FallbackController => fallbackController;

        /// <summary>
        /// Only stores the references; nothing is re-bound or applied until the next OnEnable or
        /// LateUpdate.
        /// </summary>
        public void Configure(GameObject originalHandEffect,
            GameObject originalBodyEffect,
            RuntimeAnimatorController animationController)
        {
            handEffect = originalHandEffect;
            bodyEffect = originalBodyEffect;
            fallbackController = animationController;
        }

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            EnsureAnimationController();
            ResolveBindings();
            UpdatePresentation();
        }

        private void LateUpdate()
        {
            EnsureAnimationController();

            // Re-resolving at LateUpdate replaces stale refs when the
            // hierarchy has been rebuilt.
            if (!BindingsAreValid()) ResolveBindings();
            UpdatePresentation();
        }

        private void EnsureAnimationController()
        {
            if (!animator) animator = GetComponent<Animator>();
            // Stops if there is no Animator, a controller is already assigned, or there is no
            // fallback to use.
            if (!animator || animator.runtimeAnimatorController ||
                !fallbackController) return;

            animator.runtimeAnimatorController = fallbackController;
            // Rebind and a zero-time Update make the restored controller pose the rig now rather
            // than on the next frame.
            animator.Rebind();
            animator.Update(0f);
            Debug.LogWarning("[SUM-ANIM] controller ausente no runtime; RA_Summoner restaurado", this);
        }

        private void OnDisable()
        {
            // The weapon's renderers come back before the effects that replaced it are switched
            // off.
            RestoreOffhandRenderers();
            SetEffects(false);
        }

        private void UpdatePresentation()
        {
            if (!BindingsAreValid()) return;

            var offhand = FindEquippedOffhand();
            // An offhand that is inactive in the hierarchy counts as no offhand, which turns the
            // effects off.
            if (offhand && !offhand.gameObject.activeInHierarchy) offhand = null;

            // When the offhand changes, the old weapon's renderers are restored before the new one
            // is tracked.
            if (offhand != currentOffhand)
            {
                RestoreOffhandRenderers();
                currentOffhand = offhand;
            }

            if (currentOffhand)
            {
                rendererBuffer.Clear();
                // The weapon is rescanned every frame, so renderers added under it later are
                // hidden as well.
                currentOffhand.GetComponentsInChildren(true, rendererBuffer);
                for (var i = 0; i < rendererBuffer.Count; i++) HideOffhandRenderer(rendererBuffer[i]);
            }

            if (handEffect)
            {
                handEffect.transform.SetPositionAndRotation(leftHand.position,
                    leftHand.rotation);
                var localScale = Vector3.one * HandEffectScale;
                if (handEffect.transform.localScale != localScale)
                    handEffect.transform.localScale = localScale;
            }
            // Both effects are active exactly while an offhand is being tracked.
            SetEffects(currentOffhand != null);
        }

        private void ResolveBindings()
        {
            leftHand = Unique(LeftHandName);
            leftSocket = Unique(LeftSocketName);
            if (!BindingsAreValid() && !bindingErrorLogged)
            {
                bindingErrorLogged = true;
                Debug.LogError("[SUM-RUNTIME] maos/sockets ausentes no " +
                    "RP_Summoner_MainBone", this);
            }
        }

        private bool BindingsAreValid()
        {
            return leftHand && leftSocket;
        }

        private Transform Unique(string objectName)
        {
            Transform match = null;
            // A duplicate name makes FindUnique return false, so two bones named LWeapon0 give
            // null and the presentation is skipped.
            return FindUnique(transform, objectName, ref match) ? match : null;
        }

        private static bool FindUnique(Transform root, string objectName,
            ref Transform match)
        {
            // Walks depth first, starting with root itself; a second match aborts the whole
            // search.
            if (root.name == objectName)
            {
                if (match) return false;
                match = root;
            }

            for (var i = 0; i < root.childCount; i++)
                if (!FindUnique(root.GetChild(i), objectName, ref match)) return false;
            return true;
        }

        private Transform FindEquippedOffhand()
        {
            // Renderers no próprio LWeapon0 pertencem ao skeleton. Apenas uma
            // subárvore abaixo do socket representa a arma equipada.
            rendererBuffer.Clear();
            leftSocket.GetComponentsInChildren(true, rendererBuffer);
            Renderer equipped = null;
            for (var i = 0; i < rendererBuffer.Count; i++)
            {
                // Skips renderers on the socket transform itself, which belong to the skeleton.
                if (rendererBuffer[i].transform == leftSocket) continue;
                equipped = rendererBuffer[i];
                break;
            }
            if (!equipped) return null;

            var result = equipped.transform;
            // Climbs to the direct child of the socket, for example from LWeapon0/Sword/Blade/Mesh
            // up to Sword; only the first renderer found decides which child that is.
            while (result.parent && result.parent != leftSocket)
                result = result.parent;
            return result;
        }

        private void RestoreOffhandRenderers()
        {
            foreach (var renderer in hiddenOffhandRenderers)
                if (renderer) renderer.enabled = true;
            hiddenOffhandRenderers.Clear();
        }

        private void HideOffhandRenderer(Renderer renderer)
        {
            if (!renderer.enabled || hiddenOffhandRenderers.Contains(renderer)) return;
            renderer.enabled = false;
            hiddenOffhandRenderers.Add(renderer);
        }

        private void SetEffects(bool value)
        {
            // Checking activeSelf first avoids calling SetActive again when the state is already
            // correct.
            if (handEffect && handEffect.activeSelf != value)
                handEffect.SetActive(value);
            if (bodyEffect && bodyEffect.activeSelf != value)
                bodyEffect.SetActive(value);
        }
    }
}
