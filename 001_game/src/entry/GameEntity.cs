/*
 * Holds the startup state shared by entry tasks and drives startup. Start registers the entity
 * with the main-thread ticker, initialises language and the HUD layer, then runs the starter
 * chosen by EntryFactory.
 */
using System;
using System.Collections;
using game.mediator;
using game.ui;
using pure.assetdb;
using pure.lang;
using pure.stateMachine.core;
using pure.ticker;
using UnityEngine;

namespace game.entry {
    /// <summary>
    /// 游戏入口管理基类
    /// 维护着启动流程
    /// </summary>
    public class GameEntity : ComplexEntity {
        public GameObject entrance;
        public GameArguments args;
        public PreloadAsset startLogo;
        internal GameLogin login;

        private void init_system() {
            GameTicker.mainThreadTicker.Add(this);
            XLang.Init();
            // The HUD goes on the first child of the scene canvas group.
            HudManager.layer = CanvasManager.sceneGroup.GetChildAt(0);
        }

        public override void Initialize() {
        }

        public override void Tick(Double now) {
            // Each tick adds one to the frame count and records now before the base entity ticks.
            TimeVo tm = time;
            tm.frame++;
            tm.time = now;
            time = tm;
            base.Tick(now);
        }

        public IEnumerator Start() {
            init_system();

            // 试图读取本地包信息
            IEntryStart starter = EntryFactory.GetStarter();
            IEnumerator proc = starter.Start();
            while(proc.MoveNext())
                yield return null;
        }
    }
}
