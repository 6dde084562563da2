/*
 * Runs the scene starter found on the scene root in time-sliced steps while reporting progress to
 * a loading slot. The configured content flags pick which parts run, and any part already recorded
 * in the entity's startedContent is skipped, so several of these actions can split the work
 * between them. The coroutine waits for the root, pre-instantiates pooled prefabs, waits for the
 * follow target and camera controller when canvases are involved, calls OnSceneStart on each
 * awaker, then starts the starter's action. Once the union of started parts equals ALL, the
 * manager flag for all starters finished is set.
 */
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.debug;
using pure.utils.memory;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game.scene
{
    [CpxAction("sce:init_starter")]
    public class SceneAct_InitStarter : CpxAction
    {
        /// <summary>
        /// Flags naming the parts this instance runs; parts the entity has already started are
        /// ignored.
        /// </summary>
        public mono.mono.SceneStartContent content;
        public string progressSlot;
        /// <summary>
        /// Items handled between yields: with a step of 4 the loop yields after every 6 items,
        /// because the check is inc++ &gt; step and inc then resets to 0.
        /// </summary>
        public int initPoolStep;
        public int initNpcStep;
        /// <summary>
        /// Every start part combined; reaching it marks all starters as finished.
        /// </summary>
        const mono.mono.SceneStartContent ALL = mono.mono.SceneStartContent.AwakeMono | mono.mono.SceneStartContent.Pooling | mono.mono.SceneStartContent.Layer | mono.mono.SceneStartContent.Npc | mono.mono.SceneStartContent.Action;
        
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetEntity<SceneEntity>().Print("SceneAct_InitStarter OnStart :" + content.ToString());
            GetContext<RpxProgress>(input).Start(process(input));
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return GetContext<RpxProgress>(input).MoveNext();
        }
        private IEnumerator process(CpxInput input)
        {
            var scene = input.GetEntity<SceneEntity>();
            var ld = scene.loadData; 
            // The slot receives the fraction done over total and ends at 1.
            var slot = ld.AddSlot(progressSlot);

            scene.Print("start wait root");
            // Keeps the loading data updated while the scene root has not appeared yet.
            while (game.manager.SceneCenter.root == null)
            {
                ld.Update();
                yield return null;
            }
            scene.Print("start wait done");

            var starter = game.manager.SceneCenter.root.GetComponent<mono.mono.SceneStarter_Dll>();

            var requireCamera = false;
            var requireHost = false;
            var list = new List<mono.interfaces.IAwaker>();
            var total = 0;

            if (is_valid(scene, mono.mono.SceneStartContent.Pooling))
            {
                total += starter.pooling.Length;
            }
            if (is_valid(scene, mono.mono.SceneStartContent.AwakeMono))
            {
                list.AddRange(starter.awakeList);
            }
            if (is_valid(scene, mono.mono.SceneStartContent.Npc))
            {
                list.AddRange(starter.npcs);
            }
            if (is_valid(scene, mono.mono.SceneStartContent.Layer))
            {
                list.AddRange(starter.canvasList);
                requireCamera = true;
                requireHost = true; 
            }
            // Total counts pooled prefabs plus awakers, so progress spans both loops.
            total += list.Count;

            int inc = 0, size, step, done = 0;
            if (is_valid(scene, mono.mono.SceneStartContent.Pooling))
            {
                step = initPoolStep;
                var pooling = starter.pooling;
                // Copies per prefab are clamped to 1..3: a poolSize of 0 gives 1 and a poolSize of
                // 10 gives 3.
                size = Mathf.Max(1, Mathf.Min(3, starter.poolSize));
                for (int i = 0; i < pooling.Length; ++i)
                {
                    ++done;
                    // Missing entries are logged and still counted as done, so progress keeps its
                    // pace.
                    if (pooling[i])
                    {
                        GameObjectPool.PreInstantiate(pooling[i], LifeMode.SceneLife, size);
                    }
                    else
                    {
                        GlobalLogger.Error(string.Format("{0} pooling list lost at {1}", starter.name, i));
                    }
                    if (inc++ > step)
                    {
                        inc = 0;
                        slot.progress = (float)done / total;
                        ld.Update();
                        yield return null;
                    }
                }
            }
           

            slot.progress = (float)done / total;
            ld.Update();

            // Only Layer content sets these waits; the camera is then moved onto the follow target
            // before any awaker runs.
            if (requireHost)
            {
                scene.Print("start wait follower");
                while (game.manager.SceneCenter.followTarget == null)
                {
                    yield return null;
                }
                scene.Print("start wait follower done");
            }
            if (requireCamera)
            {
                scene.Print("start wait camCtrl");
                while (game.manager.SceneCenter.camCtrl == null)
                {
                    yield return null;
                }
                scene.Print("start wait camCtrl done");
                game.manager.SceneCenter.camCtrl.MoveTo(game.manager.SceneCenter.followTarget);
            }
           
            
            // Reuses size as the awaker step; inc carries over from the pooling loop, so the first
            // yield here can come sooner than initNpcStep items.
            size = initNpcStep;
            for (int i = 0; i < list.Count; ++i)
            {
                var awaker = list[i];
                if (awaker == null)
                {
                    GlobalLogger.Error(string.Format("{0} awake object lost at {1}", starter.name, i));
                }
                else
                {
                    awaker.OnSceneStart();
                }
                ++done;
                if (inc++ > size)
                {
                    inc = 0;
                    slot.progress = (float)done / total;
                    ld.Update();
                    yield return null;
                }
            }

            // Forces the slot to full and yields one frame before the starter action begins.
            slot.progress = 1;
            ld.Update();
            yield return null;
            if (is_valid(scene, mono.mono.SceneStartContent.Action))
            {
                starter.StartAction();
            }
            // Records these parts on the entity so later starter actions skip them.
            scene.startedContent |= content;
            if (scene.startedContent == ALL)
            {
                SceneManager.allStarterFinished = true;
            }
        }
        /// <summary>
        /// True when this instance asks for the part and the entity has not started it yet.
        /// </summary>
        private bool is_valid(SceneEntity scene, mono.mono.SceneStartContent c)
        {
            return (content & c) != 0 && (scene.startedContent & c) == 0;
        }
    }
}
