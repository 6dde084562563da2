/*
 * Tracks who holds the two seats of the Roland throne and which guild owns it. Each frame, if
 * either seat is empty or its holder is dead or too far from its organ, both seats are rescanned
 * through the scene AOI. The scan uses a filter that keeps live players near an organ, and the
 * first hit for each seat becomes its holder. The owner guild comes from the left holder, or else
 * the right one. The static bridge lets Lua read the owner guild and ask whether a player may
 * collect.
 */
using dorlabex;
using System;
using UnityEngine;
using XLua;
using game;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data;
using game.physic;
using mono.scene;
using pure.lua;
using pure.refactor;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.utils;

namespace dorlabex.server
{
	[LuaCallCSharp, LuaNameSpace]
	public static class RolandThroneBridge
	{
		public static RolandThrone instance;

		[LuaNameSpace]
		public static long GetOwnerGuildId()
		{
			if (instance == null)
			{
				return 0;
			}
			return instance.ownerGuildId;
		}

		/// <summary>
		/// Returns false when either seat is empty or the id holds a seat. Otherwise it returns
		/// true if the id's mapped guild equals the owner guild.
		/// </summary>
		[LuaNameSpace]
		public static bool ShowCollect(long id)
		{
			if (instance == null)
			{
				return false;
			}

			var mL = instance.entityL;
			var mR = instance.entityR;
			if (mL == null || mR == null)
			{
				return false;
			}
			
			var bL = mL.id == id;
			var bR = mR.id == id;
			if (bL || bR)
			{
				return false;
			}

			var guild = BattleFieldRolandBridge.GetGuildId(id);
			return instance.ownerGuildId == guild;
		}
	}

	public class RolandThrone : MonoBehaviour
	{
		public GameObject organL;
		public GameObject organR;

		public IModelEntity entityL;
		public IModelEntity entityR;
		
		[NonSerialized]
		public long ownerGuildId = 0;

		private float length = 2f;
		/// <summary>
		/// Rects use size times 2, so 4 by 4, centred on the organ's position; the
		/// filter then keeps only heroes within length, 2 units, of either organ.
		/// </summary>
		private Vector2 size = Vector2.one * 2f;

		private Rect rectL;
		private Rect rectR;

		/// <summary>
		/// Captured from SceneCenter when the component is created, so a later change to
		/// SceneCenter.aoi is not seen.
		/// </summary>
		private IAoi aoi = SceneCenter.aoi;
		private aoi_filter filter;

		/// <summary>
		/// The rects and filter are built once from the organ positions here, so moving an organ
		/// later does not move the seats.
		/// </summary>
		private void Start()
		{
			if (organL == null || organR == null)
			{
				return;
			}

			rectL = new Rect(VectorMath.ToVec2(organL.transform.position) - size, size * 2f);
			rectR = new Rect(VectorMath.ToVec2(organR.transform.position) - size, size * 2f);

			filter = new aoi_filter
			{
				organL = organL.transform.position,
				organR = organR.transform.position,
				length = length,
			};
		}

		private void Update()
		{
			if (organL == null || organR == null)
			{
				return;
			}

			bool bL = inArea(entityL, organL);
			bool bR = inArea(entityR, organR);

			if (bL && bR)
			{
				return;
			}

			using (var tempL = new RecycleListVO<IModelEntity>())
			using (var tempR = new RecycleListVO<IModelEntity>())
			{
				// Candidates must map to guild 0 or to the current owner guild.
				filter.ownerId = ownerGuildId;

				var listL = tempL.list;
				aoi.GetObjectInArea(ref rectL, listL, ref filter);
				entityL = listL.Count > 0 ? listL[0] : null;

				var listR = tempR.list;
				aoi.GetObjectInArea(ref rectR, listR, ref filter);
				entityR = listR.Count > 0 ? listR[0] : null;
			}
			
			// With no holder in either seat, the owner drops to 0.
			var entity = entityL != null ? entityL : entityR;
			this.ownerGuildId = entity != null ? BattleFieldRolandBridge.GetGuildId(entity.id) : 0;
		}

		private struct aoi_filter : IAOIPredicator<IModelEntity>
		{
			internal Vector3 organL;
			internal Vector3 organR;
			internal float length;
			internal long ownerId;

			bool IAOIPredicator<IModelEntity>.Check(IModelEntity obj)
			{
				var dead = obj.mode == ActionMode.Dead;
				var bType = (obj.entityType == EntityType.Player);
				if (dead || !bType)
				{
					return false;
				}

				var ownerGuildId = BattleFieldRolandBridge.GetGuildId(obj.id);
				if (ownerGuildId != 0 && ownerGuildId != ownerId)
				{
					return false;
				}
				
				var nearL = Vector3.Magnitude(obj.position - organL) <= length;
				var nearR = Vector3.Magnitude(obj.position - organR) <= length;
				return nearL || nearR;
			}
		}

		private void Awake()
		{
			RolandThroneBridge.instance = this;
		}

		private void OnDestroy()
		{
			if (RolandThroneBridge.instance == this)
			{
				RolandThroneBridge.instance = null;
			}
			this.entityL = null;
			this.entityR = null;
			this.ownerGuildId = 0;
		}

		/// <summary>
		/// Applies the same distance rule as the filter, checked against one organ only.
		/// </summary>
		private bool inArea(IModelEntity entity, GameObject target)
		{
			if (target == null || entity == null)
			{
				return false;
			}

			var dead = entity.mode == ActionMode.Dead;
			var distance = Vector3.Distance(entity.position, target.transform.position);
			return distance <= this.length && !dead;
		}
	}
}
