/*
 * Runs the escort stage. Lua calls the static bridge, which forwards to the BattleFieldEscort
 * registered in Awake. StartField installs the component as the scene relation modifier and runs a
 * coroutine that attaches an Aux_AutoEscort to the followed entity once one exists. StopField
 * forgets the cart and detaches the escort. The cart is found through an id from
 * BridgeRelationExtra, and relations mark it as an ally while handing players and owned NPCs to
 * the PKSingle.
 */
using dorlabex;
using dorlabex.lua;
using dorlabex.mono.pk;
using dorlabex.server.escort;
using game.ai.entity;
using game.manager;
using game.physic;
using pure.refactor;
using pure.stateMachine;
using System.Collections;
using UnityEngine;
using XLua;
using game.lua;
using game.mono.data;
using mono.scene;
using pure.lua;
using pure.utils.mathTools;
using pure.utils;

namespace dorlabex.server
{
	[LuaCallCSharp, LuaNameSpace]
	public static class BridgeFieldEscort
	{
		internal static BattleFieldEscort instance;

		//显示玩法
		[LuaNameSpace]
		public static void StartField()
		{
			if (instance)
			{
				instance.StartField();
			}
		}

		//隐藏玩法
		[LuaNameSpace]
		public static void EndField()
		{
			if (instance)
			{
				instance.StopField();
			}
		}

		[LuaNameSpace]
		public static void SetAutoFollow(bool val)
		{
			// Acts only when the followed target is an IModelEntity carrying an Aux_AutoEscort;
			// otherwise setting does nothing and IsAutoFollow gives false.
			if (SceneCenter.followTarget is IModelEntity entity)
			{
				var escort = entity.GetAttach<Aux_AutoEscort>();
				if (escort != null)
				{
					escort.auto = val;
				}
			}
		}

		[LuaNameSpace]
		public static bool IsAutoFollow()
		{
			if (SceneCenter.followTarget is IModelEntity entity)
			{
				var escort = entity.GetAttach<Aux_AutoEscort>();
				if (escort != null)
				{
					return escort.auto;
				}
			}
			return false;
		}
	}

	public class BattleFieldEscort : MonoBehaviour, ISceneRelationModifier
	{
		public PathWayPoint[] points;

		public float minDistance = 3f;
		public float maxDistance = 8f;

		private long _myCartId;
		private IModelEntity _myCart;

		/// <summary>
		/// Id 0 means there is no cart. The id is asked for again on each read until it is nonzero,
		/// and the entity is looked up until it is found. Setting null clears the id, so the next
		/// read queries again.
		/// </summary>
		public IModelEntity myCart
		{
			get
			{
				if (_myCartId == 0)
				{
					_myCartId = lua.BridgeRelationExtra.GetEscortId();
				}
				if (_myCart == null && _myCartId != 0)
				{
					_myCart = EntityManager.Find<IModelEntity>(_myCartId);
				}
				return _myCart;
			}
			set
			{
				if (null == value)
				{
					_myCartId = 0;
				}
				_myCart = value;
			}
		}

		public void StartField()
		{
			if (SceneCenter.relationModifier != this)
			{
				SceneCenter.relationModifier = this;
			}
			// Unity also runs an IEnumerator Start as a coroutine by itself, so this loop can run
			// twice; the GetAttach check keeps it to one Aux_AutoEscort.
			StartCoroutine(Start());
		}

		public void StopField()
		{
			myCart = null;
			if (SceneCenter.followTarget is IModelEntity entity)
			{
				entity.DetachAll<Aux_AutoEscort>();
			}
		}

		bool ISceneRelationModifier.GetRelation(IModelEntity mA, IModelEntity mB, out Relation relation)
		{
			if (_myCartId == 0)
			{
				_myCartId = BridgeRelationExtra.GetEscortId();
			}
			relation = Relation.None;
			if (mA != SceneCenter.followTarget)
			{
				return false;
			}
			if (mB == mA)
			{
				relation = Relation.Self;
				return true;
			}
			if ((mB.entityType & EntityType.Npc) != 0)
			{
				if (mB.id == _myCartId)
				{
					relation = Relation.Ally;
					return true;
				}
				else if (EntityManager.Find<IModelEntity>(BridgeRelationExtra.GetNpcOwnerId(mB.id)) != null)
				{
					return _pkSingle != null && ((ISceneRelationModifier) _pkSingle).GetRelation(mA, mB, out relation);
				}
			}
			else if ((mB.entityType & EntityType.Player) != 0)
			{
				return _pkSingle != null && ((ISceneRelationModifier) _pkSingle).GetRelation(mA, mB, out relation);
			}
			return false;
		}

		private void Awake()
		{
			_myCartId = 0;
			SceneCenter.relationModifier = this;
			BridgeFieldEscort.instance = this;
		}

		private void OnDestroy()
		{
			var target = (ISceneRelationModifier) this;
			if (SceneCenter.relationModifier == target)
			{
				SceneCenter.relationModifier = null;
			}
			BridgeFieldEscort.instance.StopField();
			if (BridgeFieldEscort.instance == this)
			{
				BridgeFieldEscort.instance = null;
			}
		}

		public PKSingle _pkSingle;

		private IEnumerator Start()
		{
			while (true)
			{
				if (SceneCenter.followTarget is IModelEntity entity)
				{
					if (entity.GetAttach<Aux_AutoEscort>() == null)
					{
						entity.Attach(new Aux_AutoEscort(this));
					}
					break;
				}
				yield return null;
			}
		}
	}
}
