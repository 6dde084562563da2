/*
 * Spawns one dropped-item entity from IDropData. The constructor copies the data and prepares a
 * coroutine; Start registers it with the main-thread ticker, and each Tick advances it one step
 * until it ends. The coroutine loads the prefab, waits until system time passes the begin time,
 * and takes a pooled object. It then builds a LuaEntity with a renderer, attaches physics and drop
 * behaviour by drop type, and adds label, effects, variant, modifier and map icon. TestCurve plays
 * the fly curve directly on a DropData_Dll.
 */
using System;
using System.Collections;
using game.ai.auxliliary;
using game.lua;
using game.manager;
using game.mono.avatar;
using game.mono.data;
using game.ui;
using UnityEngine;
using pure.assetdb;
using pure.physic;
using pure.scene.asset;
using pure.stateMachine;
using pure.stateMachine.core;
using pure.utils;
using pure.utils.color;
using pure.utils.mathTools;
using pure.utils.memory;

namespace game.ai.entity
{
	public class DropCreator : pure.ticker.ITicker
	{
		enum drop_type
		{
			Normal,
			Interactive,
		}
		private long _id;
		private readonly string _text;
		private readonly Color _color;
		private GameObject _prefab;
		private readonly Vector3 _src;
		private readonly Vector3 _dst;
		private readonly drop_type _dropType;
		private readonly double _begtime;
		private IEnumerator _process;
		private readonly IDropData _source;
		internal DropCreator(IDropData data)
		{
			_source = data;
			_id = data.id;
			_text = data.text;
			_src = data.src;
			_dst = data.dst;
			_begtime = data.begtime;
			_color = ColorUtils.StringToColor(data.color);
			_process = load_process(data.prefab);
			_dropType = (drop_type)data.dropType;
		}

		internal void Start()
		{
			EntityManager.mainThread.Add(this);
		}

		public void Tick(double now)
		{
			// A null or finished coroutine unregisters this creator from the ticker.
			if (_process == null || !_process.MoveNext())
			{
				EntityManager.mainThread.Remove(this);
			}
		}

		private IEnumerator load_process(string file)
		{
			var loader = new PrefabLoader();
			{
				var e = loader.Load(file);
				while (e.MoveNext()) yield return null;
				// A failed prefab load ends the process without spawning anything.
				if (loader.prefab)
				{
					_prefab = loader.prefab;
					var e2 = drop_process();
					while (e2.MoveNext()) yield return null;
				}
			}
		}

		private IEnumerator drop_process()
		{
			double now;
			// Polls once per tick until the begin time passes, and stops if the drop is picked
			// while waiting.
			while (true)
			{
				now = BridgeCallLua.GetSystemTime();
				if (now > _begtime)
				{
					break;
				}

				if (_source.isPicked())
				{
					yield break;
				}

				yield return null;
			}

			var go = GameObjectPool.Get(_prefab, LifeMode.LongLife);
			if (!go) yield break;
			// The object stays inactive while it is configured. Its bone effect is disabled and
			// cleared, and re-enabled later only if the setting has an effectPrefab.
			GameObjectUtils.SetActive(go, false);
			var bone = go.GetComponent<FbxBone_Dll>();
			if (bone)
			{
				bone.enabled = false;
				bone.prefab = null;
			}

			var defaultParent = SceneCenter.root ? SceneCenter.root.transform : null;
			go.transform.SetParent(defaultParent, false);

			var setting = go.GetComponent<DropData_Dll>();
			// Objects without DropData_Dll, or drops picked meanwhile, go back to the pool.
			if (!setting)
			{
				GameObjectPool.Back(go);
				yield break;
			}

			if (_source.isPicked())
			{
				GameObjectPool.Back(go);
				yield break;
			}

			var en = new LuaEntity();
			en.physicStatus = PhysicMode.None | PhysicMode.UseGeometry;
			en.id = _id;
			en.entityType = EntityType.Drop;
			en.nearbyData = setting.nearbyData;
			en.time = pure.ticker.GameTicker.GetTime();

			var axRd = go.GetComponent<IRendererFactory>();
			// An IRendererFactory on the object chooses the renderer; otherwise a SingleRenderer
			// that clears its object on dispose is used.
			var d = axRd != null ? axRd.Create(go, true) : new SingleRenderer(go) { clearObjectAsDisposed = true };
			en.Attach<IModelRenderer>(d);
			en.MoveTo(_src);
			go.transform.position = _src;
			get_collide(go, out var r, out var h);
			en.radius = r;
			en.height = h;
			var er = go.GetComponent<entity_ref>();
			if (!er) er = go.AddComponent<entity_ref>();
			er.render = (RendererCore)d;

			GameObjectUtils.SetActive(go, true);
			EntityManager.Add(en);
			switch (_dropType)
			{
				case drop_type.Normal:
				{
					// The flight curve plays only if fewer than 10 time units have passed since
					// the begin time. For example, begin 100 and now 104 gives a flight; now 115
					// snaps straight to _dst. Picking the drop mid-flight marks the entity for
					// disposal.
					if ((now - _begtime) < 10)
					{
						var curve = go.GetComponent<IDropCurve>();
						var e = curve.Drop(en, _source);
						while (e.MoveNext())
						{
							if (_source.isPicked())
							{
								en.MarkWillDispose();
								yield break;
							}

							if (en.willDispose)
							{
								yield break;
							}

							yield return null;
						}
					}
					else
					{
						en.MoveTo(_dst);
					}

					if (en.willDispose)
					{
						yield break;
					}

					en.time = pure.ticker.GameTicker.GetTime();
					en.Attach<Aux_Physic>(new Aux_Physic()).ChangeModel(go);
					en.mode = ActionMode.Idle;
					en.Attach(new Aux_Drop(setting, _source));
				}
					break;
				// Interactive drops skip the flight and become idle at once.
				case drop_type.Interactive:
				{
					en.Attach<Aux_Physic>(new Aux_Physic()).ChangeModel(go);
					en.mode = ActionMode.Idle;
					en.Attach(new Aux_InteractiveDrop(setting, _source));
				}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// Every drop type ends placed at _dst.
			en.MoveTo(_dst);
			go.transform.position = _dst;
			if (!string.IsNullOrEmpty(_text) && setting.label)
			{
				en.Attach(new SimpleLabel(setting.label, _text, _color));
			}

			if (setting.effectPrefab && bone)
			{
				bone.prefab = setting.effectPrefab;
				bone.enabled = true;
			}

			setting.effects.Clear();
			new SkinVariantBuilder()
			{
				obj = go,
				variant = _source.variant,
				effects = setting.effects
			}.Execute();

			setting.effects.Play();

			go.GetComponent<IDropModifier>()?.Modify(en, _source, go);

			var mapper = go.GetComponent<IMapIconGenerator>();
			if (mapper != null)
			{
				en.mapGenerator = mapper;
				MapManager.Add(en);
			}
		}

		/// <summary>
		/// Radius is half the larger horizontal size of the first collider's world bounds, and
		/// height is its y size. For example, size (1, 3, 0.6) gives r 0.5 and h 3. Without a
		/// collider, r is 0.2 and h is 2.
		/// </summary>
		private static void get_collide(GameObject o, out float r, out float h)
		{
			var cc = o.GetComponentInChildren<Collider>();
			if (cc)
			{
				var b = cc.bounds;
				var s = b.size;
				r = Mathf.Max(s.x, s.z) * 0.5f;
				h = s.y;
				return;
			}

			h = 2;
			r = 0.2f;
		}

		/// <summary>
		/// Randomizes distance, sideways offset, peak height and yaw inside the drop's ranges. Each
		/// frame x is elapsed time over flyDuration. Position is dropPosition plus
		/// dir*horizotal(x)*dist plus the perp curve offset, with y set to vertical(x)*height plus
		/// dropPosition.y.
		/// </summary>
		public static IEnumerator TestCurve(DropData_Dll drop)
		{
			var o = drop.gameObject;
			float r, h, cr;
			get_collide(o, out r, out h);
			float invDuration = 1f / drop.flyDuration;
			float start = Time.time;

			float dist = Mathf.Lerp(drop.horizontalRange.x, drop.horizontalRange.y, UnityEngine.Random.value);
			float perp = Mathf.Lerp(drop.perpRange.x, drop.perpRange.y, UnityEngine.Random.value);
			float height = Mathf.Lerp(drop.verticalRange.x, drop.verticalRange.y, UnityEngine.Random.value);
			cr = UnityEngine.Random.value * 360;
			Vector3 dir = VectorMath.Rotate(Vector3.forward, cr);
			Vector3 perpDir = VectorMath.GetPerp(dir.ToVec2()).ToVec3();
			Vector3 dropPosition = drop.transform.position;
			var step = drop.rotateSpeed;
			// Each axis of the spin step is randomly lerped between rotateSpeed and
			// maxRotateSpeed, then added to the rotation once per frame.
			for (int i = 0; i < 3; i++)
			{
				step[i] = Mathf.Lerp(step[i], drop.maxRotateSpeed[i], UnityEngine.Random.value);
			}

			var rotate = new Vector3();

			while (true)
			{
				float x = (Time.time - start) * invDuration;
				float h0 = drop.horizotal.Evaluate(x) * dist;
				float h1 = drop.vertical.Evaluate(x) * height;

				var hv = drop.perp.Evaluate(x) * perpDir * perp;

				var pos = dir * h0 + hv;
				pos.y = h1;
				pos += dropPosition;

				drop.transform.position = pos;
				o.transform.eulerAngles = rotate;
				rotate += step;

				// Once x exceeds 1, the last pose is kept and the loop ends. The tilt is then
				// removed while the accumulated yaw is kept.
				if (x > 1)
				{
					break;
				}

				yield return null;
			}

			rotate = new Vector3(0, rotate.y, 0);
			o.transform.eulerAngles = rotate;
		}
	}
}
