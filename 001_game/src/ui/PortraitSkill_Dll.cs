/*
 * Plays a fire-effect tree on a portrait model and ticks the entities it creates from its own
 * TickerHeap in Update. StartAction resolves the effect root once, then internal_play wraps the
 * model in a UIFireHero, adds it to the heap and builds a UIFireRunner that reports completion
 * back here. Completion, StopAction and Dispose all go through remove_control, and OnDisable
 * disposes everything. Play starts the skill by itself only for the BySelf trigger. For
 * ByCombineMode, StartAction must be called from outside.
 */
using System;
using game.ai.firefx;
using game.mono.ai;
using pure;
using pure.assetdb;
using pure.refactor;
using pure.stateMachine;
using pure.ticker;
using pure.utils.debug;
using pure.utils.events;
using pure.utils.fileTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    public abstract class PortraitSkill_Dll : MonoBehaviour, IPortraitAct, IEntityTicker
    {
        public enum SkillTrigger
        {
            ByCombineMode,
            BySelf
        }


        public string firefx;

        [TypeLimite(typeof(MonoBehaviour), new[] { typeof(TreeSource<FireFxRoot>) })]
        public Component source;
        public SimpleEvent onComplete { get; } = new SimpleEvent();
        [NonSerialized] public FireFxRoot fxRoot;

        public SkillTrigger triggerType;

        #region 释放技能的指定主体

        public GameObject host;

        #endregion

        public Transform targetPos;

        public Transform space;

        protected virtual void Update()
        {
            // Every entity added to the heap is advanced with the current system time once per
            // frame.
            _heap.Execute(SystemTime.GetTime());
        }

        private TickerHeap _heap = new TickerHeap();

        /// <summary>
        /// 添加对象进心跳
        /// </summary>
        public T Add<T>(T t) where T : class, IEntity
        {
            _heap.Add(t);
            return t;
        }

        /// <summary>
        /// 从心跳移除
        /// </summary>
        public T Remove<T>(T t) where T : class, IEntity
        {
            _heap.Remove(t);
            return t;
        }

        public void Dispose()
        {
            // Each entity in the heap is disposed before the heap is emptied.
            _heap.Foreach((o) => { ((IEntity) o).Dispose(); });
            _heap.Clear();
            remove_control();
            // All onComplete listeners are dropped too, so subscribers must register again after a
            // dispose.
            onComplete.RemoveAllListeners();
        }

        public virtual void StartAction(GameObject model, Transform world)
        {
            _model = model;
            _world = world;
            // The root is resolved only while fxRoot is null. A TreeSource component takes
            // precedence over loading a tree by the file name of firefx.
            if (fxRoot == null)
            {
                var f = source as TreeSource<FireFxRoot>;
                if (f != null)
                    fxRoot = f.GetControl();
                else if (TreeFileUtils.TryGet(FileTools.GetFileName(firefx), out fxRoot))
                    fxRoot.sourceFile = firefx;
            }


            if (fxRoot != null)
                internal_play(fxRoot);
            else
                GlobalLogger.Error(firefx + " is not a fire tree");
        }

        private Transform _world;
        private GameObject _model;
        private UIFireRunner _fireControl;

        private void internal_play(FireFxRoot fire)
        {
            // Any running effect is torn down first, so repeated starts never leave two runners or
            // two completion listeners.
            remove_control();
            UIFireHero hero = new UIFireHero(_model);
            hero.Attach<Aux_UIFireData>(new Aux_UIFireData());
            hero.buffCollection.isPortait = true;
            _heap.Add(hero);

            // Without a targetPos, the model's forward direction is passed as the target, which is
            // a direction vector rather than a world point.
            Vector3 tp = targetPos
                             ? targetPos.position
                             : _model.transform.rotation * Vector3.forward;
            _fireControl = new UIFireRunner(hero, fire, this)
                                      {
                                          targetPos = tp,
                                          runnerId = hero.runtimeId
                                      }
                                      .SetSpace(_world);
            _fireControl.completeEvent.AddListener(on_complete);
        }

        public void Play()
        {
            if (triggerType == SkillTrigger.BySelf) StartAction(host, space);
        }

        private void on_complete()
        {
            // The runner is released before onComplete fires, so listeners that start a new action
            // get a clean state.
            remove_control();
            onComplete.Invoke();
        }

        public void StopAction()
        {
            remove_control();
        }

        private void remove_control()
        {
            if (_fireControl != null)
            {
                // The listener is detached before disposal, so a discarded runner cannot call
                // on_complete.
                if (_fireControl.completeEvent != null) _fireControl.completeEvent.RemoveListener(on_complete);
                _fireControl.Dispose();
                _fireControl = null;
            }
        }

        protected void OnDisable()
        {
            Dispose();
        }
    }
}
