/*
 * Auxiliary that keeps an entity following an escort cart while auto is on. Each tick resolves the
 * cart again from the escort id that BridgeRelationExtra reports. It stops following under manual
 * operation or when auto is off. Otherwise it compares the distance to the cart with the setting's
 * minimum and maximum to stop or start a ChaseRunner. The runner uses this object for its
 * destination, the cart position, and for arrival, which means closer than minDistance or no cart.
 * SetEntity must run before the first tick, since Tick reads _entity.
 */
using UnityEngine;
using dorlabex.lua;
using game.ai.client;
using game.ai.entity;
using game.ai.runner;
using game.manager;
using game.physic;
using pure.stateMachine;
using pure.ticker;
using pure.utils.mathTools;

namespace dorlabex.server.escort
{
	// ============================================
	internal class Aux_AutoEscort : IAuxInternalTick, IAuxiliary, ITicker, IDestinyCaculator, IArriveDeterminat
	{
		private readonly BattleFieldEscort _setting;
		private IModelEntity _entity;
		private ChaseRunner _runner;
		private long _cartId;
		private IModelEntity _cart;

		private bool _auto;
		public bool auto
		{
			get => _auto;
			set
			{
				// Setting the same value does nothing; turning auto off stops any chase at once,
				// while turning it on waits for a tick to start one.
				if (_auto == value)
				{
					return;
				}
				_auto = value;
				if (!_auto)
				{
					stop_follow();
				}
			}
		}

		// ------------------------------------
		internal Aux_AutoEscort(BattleFieldEscort s)
		{
			_setting = s;
		}

		// ------------------------------------
		public void SetEntity(IEntity entity)
		{
			_entity = (IModelEntity) entity;
		}

		// ------------------------------------
		private void start_follow()
		{
			// At most one runner exists; starting while one runs does nothing.
			if (_runner != null)
			{
				return;
			}

			if (_cart == null || _cart.willDispose)
			{
				return;
			}

			_runner = ChaseRunner.Get();
			_runner.Set(1f, 1f, false).Set(_entity, _cart).SetDestinyCalculator(this).SetReachCheck(this);
			_runner.Enter();
		}

		// ------------------------------------
		private void stop_follow()
		{
			if (_runner == null)
			{
				return;
			}

			_runner.Exit();
			_runner = null;
		}

		// ------------------------------------
		private static IModelEntity find_cart(long id)
		{
			var hit = EntityManager.Find<IModelEntity>(id);
			if (hit != null)
			{
				if (hit.willDispose || hit.isDisposed)
				{
					hit = null;
				}
			}

			return hit;
		}

		// ------------------------------------
		private void maintain_cart()
		{
			// The escort id is fetched only while it is 0, so once known it stays fixed for this
			// instance.
			if (_cartId == 0)
			{
				_cartId = BridgeRelationExtra.GetEscortId();
			}

			if (_cart != null)
			{
				if (_cart.willDispose || _cart.isDisposed)
				{
					_cart = null;
				}
			}

			if (_cartId == 0)
			{
				return;
			}

			if (_cart == null)
			{
				_cart = find_cart(_cartId);
			}

			// An id whose entity cannot be found also ends any chase.
			if (_cart == null)
			{
				stop_follow();
			}
		}

		// ------------------------------------
		private void tick_runner(double now)
		{
			if (_runner == null)
			{
				return;
			}

			// Exits and drops the runner once it reports Done, so a later distance check can start
			// a fresh one.
			_runner.Tick(now);
			if (_runner.Done)
			{
				_runner.Exit();
				_runner = null;
			}
		}

		// ------------------------------------
		void IAuxiliary.Enter()
		{
		}

		// ------------------------------------
		void IAuxiliary.Exit()
		{
		}

		// ------------------------------------
		void ITicker.Tick(double now)
		{
			maintain_cart();
			if (_entity.opMode == OperateMode.Manual)
			{
				stop_follow();
				return;
			}

			if (!_auto)
			{
				stop_follow();
				return;
			}

			if (_cart != null)
			{
				// Distance is measured in 2D through ToVec2. Between the two limits the current
				// state is kept: with min 3 and max 8, a gap of 5 neither starts nor stops the
				// chase.
				var distance = (_cart.position - _entity.position).ToVec2().magnitude;
				if (distance < _setting.minDistance)
				{
					stop_follow();
				}

				if (distance >= _setting.maxDistance)
				{
					start_follow();
				}
			}

			tick_runner(now);
		}

		// ------------------------------------
		Vector3 IDestinyCaculator.Caculate(ChaseRetry retry)
		{
			return _cart.position;
		}

		// ------------------------------------
		bool IArriveDeterminat.IsArrive()
		{
			// A missing or disposed cart counts as arrival, which ends the chase.
			if (_cart == null || _cart.isDisposed)
			{
				return true;
			}

			return _cart.DistanceTo(_entity) < _setting.minDistance;
		}

		// ------------------------------------
		void IArriveDeterminat.PathDestiniy(Vector3 dst)
		{
		}
	}
}
