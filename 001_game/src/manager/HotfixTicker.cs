/*
 * Hooks per-frame game work into GameTicker: Start installs the logic, post and late callbacks
 * once and ignores later calls.
 */
using System;
using game.ai.machine;
using game.asset;
using game.tutor;
using game.ui;
using pure.assetdb;
using pure.lua;
using pure.ticker;
using pure.ui;
using pure.utils;
using UnityEngine;
using XLua;

namespace game.manager
{
public static class HotfixTicker
{
     static bool s_started;

     public static void Start() {
         if (!s_started) {
             s_started = true;
             GameTicker.postCallback = new Action( post_tick  );
             GameTicker.logicCallback = new Action( logic_tick  );
             GameTicker.lateCallback = new Action( later_tick );
         }
     }

     /// <summary>
     /// Tutorial and time scaling run every tick, but Lua runs only while the ticker is not paused.
     /// The main-thread heap runs before EntityManager.Update, which returns early until the scene
     /// is ready.
     /// </summary>
     static void logic_tick() {
         var now = GameTicker.GetTime();
         TutorCenter.Tick(now.time);
         TimeScalar.Update(now.time);
         if (!GameTicker.paused) {
             LuaManager.Tick(now.time);
         }

         EntityManager.mainThread.Execute(now.time);
         EntityManager.Update(now.time);
     }

     private static void post_tick()
     {
         var now = GameTicker.GetTime();
         AnimatorManager.Update();
         LogManager.Tick(now.time);
         SceneCenter.Update();
         HudManager.Update(now.time);
     }

     static void later_tick() {
     }
}
}
