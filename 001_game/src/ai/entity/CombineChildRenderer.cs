/*
 * Builds and refreshes one child model of an entity, driven by the entity's render collection
 * entry for this child's namehash. Each tick compares the main slot and the per-bone auxiliary
 * slots with cached values, records what changed in _invalid, and on any change restarts a rebuild
 * coroutine. The coroutine finds or loads the main model, loads avatar part prefabs and merges
 * them into the skinned mesh. While the coroutine runs, animator and shader updates wait until it
 * finishes. The _psource flags stored at build time decide how RemoveModel later disposes of the
 * model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using game.mono.avatar;
using game.mono.data;
using game.mono.data.npc;
using game.mono.shadow;
using UnityEngine;
using pure.assetdb;
using pure.physic;
using pure.scene.asset;
using pure.stateMachine;
using pure.utils;
using pure.utils.color;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using Object = UnityEngine.Object;

namespace game.ai.entity
{
	public class CombineChildRenderer : ChildRendererCore
	{
		private readonly Dictionary<int, AvatarPart> _parts = new();

		private RenderSlot _main;

		/// <summary>
		/// A Prefab invalidation also forces Mesh. Any pending invalidation replaces a running
		/// coroutine with a fresh one and drops the old one mid-step.
		/// </summary>
		protected override void OnTick(ref ChildContext ctx)
		{
			check_renderparts();
			if (_invalid.Contains(InvalidateType.Prefab))
			{
				_invalid.Add(InvalidateType.Mesh);
			}

			if (!_invalid.Empty())
			{
				_process = build_process();
			}

			// The coroutine advances one step per tick. When MoveNext returns false it is cleared,
			// so the animator and renderer updates below run in that same tick.
			if (_process != null && !_process.MoveNext()) _process = null;
			if (_process == null)
			{
				update_animator();
				update_renderer();
			}
		}

		private void remove_part(int bone)
		{
			if (_parts.TryGetValue(bone, out var p))
			{
				_parts.Remove(bone);
				_invalid.Add(InvalidateType.Mesh);
			}
		}

		/// <summary>
		/// An unavailable slot removes the part. A new or different slot resets prefab and avatar
		/// to null, so build_process reloads only those parts. An unchanged slot does nothing.
		/// </summary>
		private void change_aux(int bone, RenderSlot value)
		{
			if (!value.Available())
			{
				remove_part(bone);
				return;
			}

			if (!_parts.TryGetValue(bone, out var p))
			{
				p = new AvatarPart();
				_parts.Add(bone, p);
			}

			if (p.slot != value)
			{
				p.slot = value;
				p.prefab = null;
				p.avatar = null;
				_invalid.Add(InvalidateType.Mesh);
			}
		}

		private void check_renderparts()
		{
			var parts = this.entity.renderCollection[namehash];
			// A changed main slot invalidates Prefab, which OnTick widens to Mesh as well.
			if (_main != parts.main)
			{
				_main = parts.main;
				_invalid.Add(InvalidateType.Prefab);
			}

			for (int index = 0; index < parts.Count; index++)
			{
				parts.Get(index, out var bone, out var value);
				change_aux(bone, value);
			}
		}

		private void update_animator()
		{
			if (_animator) _ac.Update(_animator, this.entity.animCollection.main);
		}

		/// <summary>
		/// Shader state is pushed every call, but the renderer, skin effect and Invoke change only
		/// when the combined visibility flips. For example, entity visible and mask hidden gives r
		/// false; if _rendering was true, the renderer is disabled and the effect stopped.
		/// </summary>
		private void update_renderer()
		{
			if (!_renderer) return;
			_sc.Update(_materials, _renderer, this.entity.shaderCollection.main);
			this.visible = this.entity.shaderCollection.GetVisible(namehash);
			var r = this.entity.visible && this.entity.shaderCollection.GetMaskVisible(namehash);
			if (r != _rendering)
			{
				_rendering = r;
				_renderer.enabled = r;
				if (_rendering)
				{
					_skinEffect.Play();
				}
				else
				{
					_skinEffect.Stop();
				}

				this.Invoke();
			}
		}

		private Renderer _renderer;
		private IEnumerator _process;
		private Material[] _materials;
		private readonly SkinBoneEffect _skinEffect = new SkinBoneEffect();
		private readonly AnimCollection.Collection _ac = new AnimCollection.Collection();
		private readonly ShaderCollection.Collection _sc = new ShaderCollection.Collection();

		private Animator _animator;

		private bool _rendering;

		private RecruisiveMeshCombiner _combine;

		/// <summary>
		/// Stored into _psource after each build. RemoveModel checks Combined first, then SceneNpc,
		/// and otherwise treats the model as a pooled single instance.
		/// </summary>
		[Flags]
		private enum prefab_source
		{
			SceneNpc = 1,
			Load = 2,
			Combined = 4,
		}

		private NpcInstance_Dll _npc;

		private InvalidateCache _invalid;


		private prefab_source _psource;

		public override ColorMatrix colorTransform { get; set; }

		IEnumerator build_process()
		{
			var i = _invalid;
			// _invalid is cleared as the rebuild starts, so any change recorded while this
			// coroutine runs triggers another rebuild on the next tick.
			_invalid.Clear();
			var rebuildMain = i.Contains(InvalidateType.Prefab);
			var r1 = _renderer;
			var smr = r1 as SkinnedMeshRenderer;
			// A mesh-only rebuild keeps the previous source flags; a main rebuild starts from no
			// flags.
			prefab_source p1 = rebuildMain ? default(prefab_source) : _psource;
			NpcInstance_Dll rawInst = null;

			var loader = new PrefabLoader();

			{
				if (rebuildMain)
				{
					RemoveModel();
					// DisplayNone and DisplayAnimation end the build right after removing the old
					// model, leaving no renderer assigned.
					if (_main.rdisplay == RenderDisplay.DisplayNone)
					{
						yield break;
					}

					if (_main.rdisplay == RenderDisplay.DisplayAnimation)
					{
						yield break;
					}

					if (_main.rdisplay == RenderDisplay.DisplayInstance)
					{
						// The slot's prefab value converted to long names an existing scene NPC
						// instance. Its body, or else its whole object, is reused instead of
						// instantiated.
						var instanceId = _main.prefab.ToLong();
						if (!NpcInstance_Dll.TryGetInstance(instanceId, out _npc))
						{
							GlobalLogger.Error($"{instanceId} is not npc instance");
							yield break;
						}

						model = _npc.body ? _npc.body : _npc.gameObject;
						parent.name = model.name;
						GameObjectUtils.SetActive(model, true);

						p1 |= prefab_source.SceneNpc;
						rawInst = _npc;
					}
					else if (_main.rdisplay == RenderDisplay.DisplayMain)
					{
						// instantLoad selects Read over Load. Either enumerator is pumped one step
						// per yield.
						var e = instantLoad
							? loader.Read(_main.prefab)
							: loader.Load(_main.prefab);
						while (e.MoveNext()) yield return null;
						if (!loader.prefab) yield break;
						p1 |= prefab_source.Load;
						model = GameObjectUtils.Instantiate(loader.prefab);
						rawInst = model.GetComponent<NpcInstance_Dll>();
					}
					else
					{
						GlobalLogger.Error($"not support main rdsiplsy {_main.rdisplay}, {_main}");
					}

					// The skinned renderer starts disabled and is re-enabled from _rendering once
					// the build completes.
					smr = model.GetComponentInChildren<SkinnedMeshRenderer>();
					if (smr)
					{
						smr.enabled = false;
					}

					GameObjectUtils.SetActive(model, true);

					foreach (var b in model.GetComponentsInChildren<FbxBone_Dll>())
					{
						_skinEffect.Add(b);
					}
				}

				// Parts are merged only when the model has a skinned mesh renderer. A failed part
				// load, or a prefab without AvatarInfo_Dll, aborts the whole build.
				if (smr && _parts.Count > 0)
				{
					foreach (var avatarPart in _parts.Values.Where(avatarPart => !avatarPart.prefab))
					{
						var e = instantLoad
							? loader.Read(avatarPart.slot.prefab)
							: loader.Load(avatarPart.slot.prefab);
						while (e.MoveNext()) yield return null;
						if (!loader.prefab) yield break;

						avatarPart.prefab = loader.prefab;
						avatarPart.avatar = avatarPart.prefab.GetComponent<AvatarInfo_Dll>();
						if (!avatarPart.avatar)
						{
							GlobalLogger.Error($"{avatarPart.prefab} has no Shinned Mesh Renderer");
							yield break;
						}
					}

					// Only parts with an avatar reach the combiner. The previous combiner is
					// disposed and the skin effect stopped before the new merge.
					using var al = default(RecycleListVO<AvatarPart>);
					var l = al.list;
					foreach (var o in _parts.Values)
					{
						if (o.avatar)
						{
							l.Add(o);
						}
					}

					_combine?.Dispose();
					_skinEffect.Stop();
					_combine = new RecruisiveMeshCombiner
					{
						smr = smr,
						skinEffect = _skinEffect
					};
					_combine.Combine(l);
					p1 |= prefab_source.Load | prefab_source.Combined;
				}
			}
			_psource = p1;

			_rendering = this.entity.visible && visible;

			// Falls back to a MeshRenderer when no skinned renderer was found.
			if (smr)
			{
				_renderer = smr;
			}
			else
			{
				_renderer = model.GetComponentInChildren<MeshRenderer>();
			}

			if (_renderer && _renderer != null)
			{
				_materials = _renderer.materials;
				_renderer.enabled = _rendering;
			}
			_animator = model.GetComponentInChildren<Animator>();
			// Animator state is reset only on a main rebuild; shader state is reset on every
			// build.
			if (rebuildMain)
			{
				_ac.Reset();
				update_animator();
			}
			_skinEffect.Play();
			_sc.Reset();
			update_renderer();
			build_npcinfo(rawInst);
			build_sense();
			model.transform.localRotation = Quaternion.identity;
			FetchComponent(model);
			AttachToBone();
			Invoke();
		}

		void build_npcinfo(NpcInstance_Dll inst)
		{
			if (inst)
			{
				if (this.entity.data is IAux_NpcData aux) aux.SetNpcInfo(inst);
				_npc = inst;
			}
		}


		public override bool IsRendering()
		{
			return _rendering && model;
		}

		public override void GetMaterials(List<Material> to)
		{
			if (_materials != null) to.AddRange(_materials);
		}

		/// <summary>
		/// Attaches the sense auxiliary from HostSenseData_Dll, replacing an attached one whose
		/// source differs. Without sense data, nothing changes.
		/// </summary>
		void build_sense()
		{
			if (!model) return;
			var sense = model.GetComponentInChildren<HostSenseData_Dll>();
			if (sense)
			{
				this.entity.targets.oneFocus = sense.singleFocus;
				var aux = this.entity.GetAttach<game.ai.auxliliary.Aux_Sense>();
				if (aux != null && aux.source != sense)
				{
					this.entity.Detach(aux);
					this.entity.Attach(sense.GetAux());
				}
				else if (aux == null)
				{
					this.entity.Attach(sense.GetAux());
				}

				var sh = model.GetComponent<PrefabShadow_Dll>();
				if (sh) sh.entity = this.entity;
			}
		}

		/// <summary>
		/// Releases any scene NPC and disposes the combiner. It then destroys, deactivates or pools
		/// the model according to the _psource flags of the last build.
		/// </summary>
		protected override void RemoveModel()
		{
			ClearReplace();
			_skinEffect.Clear();
			if (_npc)
			{
				_npc.Release();
				_npc = null;
			}

			if (_combine != null)
			{
				_combine.Dispose();
				_combine = null;
			}

			_materials = null;
			_animator = null;

			if ((_psource & prefab_source.Combined) != 0)
			{
				remove_combine_instance();
			}
			else if ((_psource & prefab_source.SceneNpc) != 0)
			{
				remove_scene_instance();
			}
			else
			{
				remove_sinple_instance();
			}

			this.Invoke();
		}

		private void remove_scene_instance()
		{
			GameObjectUtils.SetActive(model, false);
		}

		private void remove_combine_instance()
		{
			Object.DestroyImmediate(model);
		}

		private void remove_sinple_instance()
		{
			GameObjectPool.Back(model);
			Object.DestroyImmediate(model);
		}
	}
}
