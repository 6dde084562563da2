/*
 * Starts the web entry by running config loading, system initialization and login as one sequence
 * inside an EntryPrint scope. Progress is driven frame by frame, and if the sequence reports an
 * error its message is logged and the coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using game.entry.mark;

using pure.cpp;

namespace game.entry{
    public class WebEntryStarter : IEntryStart, ITreeTask {
        public int indent => 0;

        static GameTask[] get_task(){
            return new GameTask[]{
                new BeginTask_LoadConfig(),
                new BeginTask_InitSystem(),
                new BeginTask_Login()
            };
        }

        public PreloadAsset logo;
        public IEnumerator Start() {
            using(var pt = new EntryPrint(this)){
                var task = new GameTask_Sequence(){
                    tasks = get_task(),
                    indent = indent+1
                };
                var tk = task.Execute();
                while(tk.MoveNext())
                    yield return null;
                // The error is checked only after the whole sequence has finished, and the
                // coroutine ends in either case.
                if(task.error){
                    pure.utils.debug.GlobalLogger.Error(task.errmsg);
                    yield break;
                }
            }
        }
    }
}
