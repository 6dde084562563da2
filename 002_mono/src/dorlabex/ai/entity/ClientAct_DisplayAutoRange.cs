/*
 * Behavior-tree action that briefly shows the auto-fight range around an entity. OnStart completes
 * immediately. Unless the entity stands on safe terrain, it also attaches an auto_range_render
 * that carries the prefab and the auto-fight range. The renderer loads its prefab over several
 * ticks after Enter and places a pooled instance at the entity's position. It detaches itself once
 * duration has passed after loading ends, and hands the instance back to the pool on Exit.
 */
using pure.behavior;
using UnityEngine;
using System.Collections;
using pure.ui;
using pure.assetdb;
using pure.utils.memory;
using pure.stateMachine;
using pure.stateMachine.machine;
using game.ai.entity;
using game.ai.machine.vo;
using game.lua;
using pure.ticker;
using pure.database.tree;
using game.ai.machine.condition;
using game.ai.runner;
using game.mono.data;
using pure.utils.animation;
using pure.utils.mathTools;
using UnityEngine.EventSystems;
using game.manager;
using game.physic;
using game.mono.range;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    public class ClientAct_DisplayAutoRange : CpxAction 
    {
        /// <summary>
        /// Auxiliary attached to the entity. Enter only creates the loading coroutine; Tick both
        /// advances the coroutine and times the display.
        /// </summary>
        class auto_range_render : IAuxInternalTick, ITicker
        {
            internal string prefab;

            internal float distance;

            /// <summary>
            /// Amount added to the tick clock when loading ends, which gives the moment of
            /// detaching.
            /// </summary>
            internal double duration = 3.0;

            private IModelEntity _entity;

            private GameObject _go;

            private IEnumerator _loading;

            /// <summary>
            /// Tick-clock time at which the renderer detaches; it is only meaningful once loading
            /// has finished.
            /// </summary>
            private double _due;

            public void SetEntity(IEntity entity)
            {
                _entity = (IModelEntity)entity;
            }

            private IEnumerator load()
            {
                PrefabLoader loader = new PrefabLoader();
                IEnumerator e = loader.Load(prefab);
                while (e.MoveNext())
                {
                    yield return null;
                }
                // If the prefab failed to load, nothing is shown, but Tick still detaches the
                // renderer after duration.
                if (!loader.prefab)
                {
                    yield break;
                }
                _go = GameObjectPool.Get(loader.prefab);
                GameObjectUtils.SetActive(_go, true);
                _go.transform.position = _entity.position;
                // If the instance has a float value component, that component receives the range.
                IValueField<float> valueField = _go.GetComponent<IValueField<float>>();
                if (valueField != null)
                {
                    valueField.SetValue(distance);
                }
            }

            void IAuxiliary.Enter()
            {
                _loading = load();
            }

            void IAuxiliary.Exit()
            {
                // Exit can arrive before loading has finished, while _go is still null.
                if (_go)
                {
                    GameObjectPool.Back(_go);
                }
                _go = null;
            }

            void ITicker.Tick(double now)
            {
                // The load coroutine is stepped once per tick. When it ends, the countdown starts
                // from that tick's time.
                if (_loading != null && !_loading.MoveNext())
                {
                    _loading = null;
                    _due = now + duration;
                }
                // Before loading ends, _loading is non-null, so the renderer cannot detach. For
                // example, if loading ends at 12.0 with a duration of 3.0, it detaches on the
                // first tick where now is at least 15.0.
                if (_loading == null && !(now < _due))
                {
                    _entity.Detach<auto_range_render>(this);
                }
            }
        }
	public string prefab;

	protected override void OnStart(CpxInput input, CpxOutput output)
	{
		// The node completes at once; the renderer then lives on the entity independently of this
		// node.
		GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
		IModelEntity modelEntity = (IModelEntity)input.entity;
		// Nothing is shown on safe terrain.
		if ((modelEntity.terrain & TerrainLayer.Safe) == 0)
		{
			auto_range_render value = new auto_range_render();
			value.distance = BrigeAutoFight.GetRange();
			value.duration = 3.0;
			value.prefab = prefab;
			modelEntity.Attach(value);
		}
	}

	protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
	{
		// The node succeeds on every update.
		return BehaviorStatus.Success;
	}
    }
}
