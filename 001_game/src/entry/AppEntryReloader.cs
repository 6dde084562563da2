/*
 * Reloads the app to a target version passed in with its arguments. Execute starts a coroutine
 * that acts only when the target version differs from GameHotConst.current: it first rotates the
 * cached assets to that version, then logs in again with reload set. Each stage is driven by
 * stepping its enumerator and yielding once per step, so the work spreads over frames. A failed
 * stage logs its message and then yields forever, so the coroutine never finishes and login never
 * follows a failed rotate.
 */
using System.CodeDom.Compiler;
using System.Collections;
using pure.assetdb;
using pure.lang;
using UnityEngine;
using pure.utils.debug;
using pure.utils.json;
using pure.utils.memory;
using pure.utils.task;
using pure.lua;
using XLua;
using game.ui;

// ReSharper disable LocalVariableHidesMember

namespace game.entry
{
    public class AppEntryReloader : IEntryReloader, ITreeTask
    {
        public int indent => 0;
        public VersionData to { get; set; }
        public JsonNode args { get; set; }

        public AppEntryReloader(in VersionData v, JsonNode a)
        {
            to = v;
            args = a;
        }

        public void Execute()
        {
            CoroutineTask.StartCoroutine(start());
        }

        private IEnumerator start()
        {
            using (var p = new EntryPrint(this))
            {
                // Equal versions skip both stages. The rotator's final step sets
                // GameHotConst.current to its target, so a second reload to that same version does
                // nothing.
                if (to.version != GameHotConst.current.version)
                {
                    var e1 = rotate();
                    while (e1.MoveNext()) yield return null;
                    var e2 = login();
                    while (e2.MoveNext()) yield return null;
                }
            }
        }

        private IEnumerator rotate()
        {
            // The rotator is placed one indent level deeper than this reloader, and its tasks one
            // level deeper again.
            var rotator = new AppEntryRotator(to) { indent = indent + 1 };
            var e3 = rotator.Rotate();
            while (e3.MoveNext()) yield return null;

            if (rotator.error)
            {
                GlobalLogger.Error(rotator.errmsg);
                while (true)
                {
                    yield return null;
                }
            }
        }

        private IEnumerator login()
        {
            // Login receives the arguments this reloader was built with, and reload is set.
            var login = new GameLogin() { reload = true, args = args };
            var e4 = login.Start();
            while (e4.MoveNext()) yield return null;

            if (login.error)
            {
                GlobalLogger.Error(login.errmsg);
                while (true)
                {
                    yield return null;
                }
            }
        }
    }
}
