/*
 * Switches a drop object's visuals between three presentation levels, set for all drops at once
 * through the static ApplyRuntimeQuality: names only, simplified and full. Every enabled instance
 * registers in a static set, so a level change reaches every live drop. The first time a level
 * below full is applied, the component snapshots the enabled or playing state of every child
 * renderer, light, particle system and audio source. Later levels are worked out from that
 * snapshot rather than from the current state, so lowering and then raising the level brings the
 * original look back. Modify records the drop's color, which picks the bone prefab from a
 * DropQualitySetting entry, but only at full presentation.
 */
using game.ai.entity;
using dorlabex.entity.label;
using mono.boss;
using pure.lua;
using pure.scene.asset;
using pure.stateMachine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting;

namespace mono.data
{
	/// <summary>
	/// Drop presentation quality control
	/// </summary>
	public class DropQualityModifier : MonoBehaviour, IDropModifier
	{
		/// <summary>
		/// The levels are ordered, and the code compares them with &lt; and &gt;=, so their
		/// relative values must stay as they are.
		/// </summary>
		private const int PresentationNamesOnly = 0;
		private const int PresentationSimplified = 1;
		private const int PresentationFull = 2;

		/// <summary>
		/// Holds every enabled instance: OnEnable adds it and OnDisable removes it.
		/// </summary>
		private static readonly HashSet<DropQualityModifier> activeModifiers = new HashSet<DropQualityModifier>();
		/// <summary>
		/// Shared by all instances and starts at full, so no snapshot is taken until a lower level
		/// is applied.
		/// </summary>
		private static int runtimePresentation = PresentationFull;

		[SerializeField] public DropQualitySetting setting;
		[SerializeField] public FbxBone_Dll bone;
		public GameObject prefab;

		/// <summary>
		/// Each state array matches its component array index for index; cachedRenderers being
		/// non-null is the sign that a snapshot exists.
		/// </summary>
		private Renderer[] cachedRenderers;
		private bool[] cachedRendererStates;
		private Light[] cachedLights;
		private bool[] cachedLightStates;
		private ParticleSystem[] cachedParticles;
		private bool[] cachedParticleStates;
		private AudioSource[] cachedAudioSources;
		private bool[] cachedAudioStates;
		/// <summary>
		/// The color from the last Modify call, used as the key into setting.qualities; OnDisable
		/// clears it.
		/// </summary>
		private string sourceColor;

		public static int ActiveCount => activeModifiers.Count;
		public static int RuntimePresentation => runtimePresentation;

		private void OnEnable()
		{
			// Below full, the bone prefab is cleared at once; it only comes back if a snapshot
			// exists here, or later through Modify or ApplyRuntimeQuality.
			if (runtimePresentation < PresentationFull && bone)
			{
				bone.prefab = null;
			}

			activeModifiers.Add(this);
			// A snapshot means the object was already shown at a lower level; if the level is now
			// full, the snapshot is restored and then dropped, so the next reduction captures a
			// fresh one.
			if (runtimePresentation < PresentationFull && cachedRenderers != null)
			{
				ApplyPresentation(runtimePresentation);
			}
			else if (runtimePresentation >= PresentationFull && cachedRenderers != null)
			{
				ApplyPresentation(PresentationFull);
				ClearVisualCache();
			}
		}

		private void OnDisable()
		{
			activeModifiers.Remove(this);
			// Puts renderers, lights and audio back to their snapshot state without restarting
			// particles; below full, the snapshot is kept for reuse when the object is enabled
			// again.
			RestoreVisuals(false);
			if(bone)
			{
				bone.prefab = null;
			}
			if (runtimePresentation >= PresentationFull)
			{
				ClearVisualCache();
			}
			sourceColor = null;
		}

		/// <summary>
		/// Below full, this applies the current level and so takes the snapshot; at full, it only
		/// picks the bone prefab by color and captures nothing.
		/// </summary>
		void IDropModifier.Modify(IModelEntity en, IDropData s, GameObject go)
		{
			if(prefab != null)
			{
				en.Attach(new HudLabel(prefab, "drop_name"));
			}
			sourceColor = s.color;
			if (runtimePresentation < PresentationFull)
			{
				ApplyPresentation(runtimePresentation);
			}
			else if (bone != null && setting != null)
			{
				bone.prefab = find_prefab(sourceColor);
			}
		}

		[Preserve]
		public static void ApplyRuntimeQuality(int presentation)
		{
			// Out-of-range input is clamped, for example 5 becomes 2 (full) and -1 becomes 0
			// (names only).
			runtimePresentation = Mathf.Clamp(presentation, PresentationNamesOnly, PresentationFull);
			// The loop runs over a copy of the set, so changes to the set during the loop do not
			// affect this pass.
			DropQualityModifier[] active = new DropQualityModifier[activeModifiers.Count];
			activeModifiers.CopyTo(active);
			for (int i = 0; i < active.Length; i++)
			{
				DropQualityModifier modifier = active[i];
				// Uses Unity's equality test, which also treats destroyed components as null.
				if (modifier != null)
				{
					modifier.ApplyPresentation(runtimePresentation);
				}
			}
		}

		/// <summary>
		/// Restores the old snapshot, including replaying particles, before capturing again, so the
		/// new snapshot records original states and not reduced ones.
		/// </summary>
		private void RefreshVisualCache()
		{
			RestoreVisuals(true);
			ClearVisualCache();
			CaptureVisuals();
		}

		private void CaptureVisuals()
		{
			// Only the first capture counts; later calls keep it until ClearVisualCache runs.
			if (cachedRenderers != null)
			{
				return;
			}

			// Passing true includes components on inactive children.
			cachedRenderers = GetComponentsInChildren<Renderer>(true);
			cachedRendererStates = new bool[cachedRenderers.Length];
			for (int i = 0; i < cachedRenderers.Length; i++)
			{
				Renderer renderer = cachedRenderers[i];
				cachedRendererStates[i] = renderer != null && renderer.enabled;
			}

			cachedLights = GetComponentsInChildren<Light>(true);
			cachedLightStates = new bool[cachedLights.Length];
			for (int i = 0; i < cachedLights.Length; i++)
			{
				Light light = cachedLights[i];
				cachedLightStates[i] = light != null && light.enabled;
			}

			cachedParticles = GetComponentsInChildren<ParticleSystem>(true);
			cachedParticleStates = new bool[cachedParticles.Length];
			for (int i = 0; i < cachedParticles.Length; i++)
			{
				ParticleSystem ps = cachedParticles[i];
				// Particles are recorded by whether they are playing, not by an enabled flag.
				cachedParticleStates[i] = ps != null && ps.isPlaying;
			}

			cachedAudioSources = GetComponentsInChildren<AudioSource>(true);
			cachedAudioStates = new bool[cachedAudioSources.Length];
			for (int i = 0; i < cachedAudioSources.Length; i++)
			{
				AudioSource audio = cachedAudioSources[i];
				cachedAudioStates[i] = audio != null && audio.enabled;
			}
		}

		/// <summary>
		/// For example, at level 1 non-particle renderers keep their snapshot state, while particle
		/// renderers and lights go off and particles stop and clear; at level 0 every renderer is
		/// off and audio is stopped and disabled; at level 2 every snapshot state returns.
		/// </summary>
		private void ApplyPresentation(int presentation)
		{
			CaptureVisuals();

			bool fullVisuals = presentation >= PresentationFull;
			bool namesOnly = presentation <= PresentationNamesOnly;

			for (int i = 0; i < cachedRenderers.Length; i++)
			{
				Renderer renderer = cachedRenderers[i];
				if (renderer == null)
				{
					continue;
				}

				bool particleRenderer = renderer is ParticleSystemRenderer;
				// Particle renderers, and every renderer at names-only, show only at full and only
				// if they were on in the snapshot.
				renderer.enabled = !namesOnly && !particleRenderer ? cachedRendererStates[i] : fullVisuals && cachedRendererStates[i];
			}

			for (int i = 0; i < cachedLights.Length; i++)
			{
				Light light = cachedLights[i];
				if (light != null)
				{
					light.enabled = fullVisuals && cachedLightStates[i];
				}
			}

			for (int i = 0; i < cachedParticles.Length; i++)
			{
				ParticleSystem ps = cachedParticles[i];
				if (ps == null)
				{
					continue;
				}

				if (fullVisuals)
				{
					if (cachedParticleStates[i] && !ps.isPlaying)
					{
						// Only systems that were playing at snapshot time are replayed; the
						// argument true includes child systems.
						ps.Play(true);
					}
				}
				else
				{
					// StopEmittingAndClear also removes particles already emitted, not just future
					// emission.
					ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
				}
			}

			for (int i = 0; i < cachedAudioSources.Length; i++)
			{
				AudioSource audio = cachedAudioSources[i];
				if (audio == null)
				{
					continue;
				}

				if (namesOnly)
				{
					audio.Stop();
					audio.enabled = false;
				}
				else
				{
					audio.enabled = cachedAudioStates[i];
				}
			}

			if (bone != null)
			{
				// Any level below full, or a missing setting, leaves the bone with no prefab.
				bone.prefab = fullVisuals && setting != null ? find_prefab(sourceColor) : null;
			}
		}

		/// <summary>
		/// Lights and renderers are restored every time; particles are replayed only when
		/// restartParticles is true.
		/// </summary>
		private void RestoreVisuals(bool restartParticles)
		{
			if (cachedRenderers != null)
			{
				for (int i = 0; i < cachedRenderers.Length; i++)
				{
					if (cachedRenderers[i] != null)
					{
						cachedRenderers[i].enabled = cachedRendererStates[i];
					}
				}
			}

			if (cachedLights != null)
			{
				for (int i = 0; i < cachedLights.Length; i++)
				{
					if (cachedLights[i] != null)
					{
						cachedLights[i].enabled = cachedLightStates[i];
					}
				}
			}

			if (restartParticles && cachedParticles != null)
			{
				for (int i = 0; i < cachedParticles.Length; i++)
				{
					ParticleSystem ps = cachedParticles[i];
					if (ps != null && cachedParticleStates[i] && !ps.isPlaying)
					{
						ps.Play(true);
					}
				}
			}

			if (cachedAudioSources != null)
			{
				for (int i = 0; i < cachedAudioSources.Length; i++)
				{
					AudioSource audio = cachedAudioSources[i];
					if (audio != null)
					{
						audio.enabled = cachedAudioStates[i];
					}
				}
			}
		}

		private void ClearVisualCache()
		{
			cachedRenderers = null;
			cachedRendererStates = null;
			cachedLights = null;
			cachedLightStates = null;
			cachedParticles = null;
			cachedParticleStates = null;
			cachedAudioSources = null;
			cachedAudioStates = null;
		}

		/// <summary>
		/// Returns the go of the first entry whose color string equals c, for example "gold"
		/// against [{"blue",A},{"gold",B}] gives B; returns null when there is no setting, no
		/// qualities array or no match.
		/// </summary>
		private GameObject find_prefab(string c)
		{
			if (!setting || setting.qualities == null)
			{
				return null;
			}

			foreach (var q in setting.qualities)
			{
				if (q.color == c)
				{
					return q.go;
				}
			}

			return null;
		}
	}
}
