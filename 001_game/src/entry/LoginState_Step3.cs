/*
 * Arranges the login nodes into step tasks and into two complete login pipelines, one for App and
 * one for Web. Each step task builds a child sequence or parallel group one indent deeper, drives
 * it frame by frame while copying its progress, and then copies its error and errmsg so the
 * enclosing sequence can see a failure. The App pipeline runs loaders in parallel and uses the
 * thread-based App nodes. The Web pipeline runs the same four stages with every loader in a single
 * sequence, using the Web nodes that load inside the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using game.entry.mark;
using pure.database;

namespace game.entry
{
    class LoginState_Step0: GameLoginTask {
        protected override IEnumerator Run() {
            // Shader loading runs alongside the Lua chain; LuaFile and Lua stay in a sequence
            // because the xlang require needs the loaded files.
            var main_task = new GameTask_Parallel() {
                tasks = new GameTask[]{
                      new LoginNode_InitShader(),
                      new GameTask_Sequence(){tasks = new GameTask[]{
                        new LoginNode_InitLuaFile(),
                        new LoginNode_InitLua()
                    }}}, indent = indent + 1 };
            var taskTemp = main_task.Execute();
            while (taskTemp.MoveNext()){
                // Progress is mirrored from the child on every frame.
                progress = main_task.progress;
                yield return null;
            }
            // Copied only after the child finishes, which is the point where the outer sequence
            // checks it.
            this.errmsg = main_task.errmsg;
            this.error = main_task.error;
            isDone = true;
        }
    }

    class LoginState_Step1 : GameLoginTask {
        protected override IEnumerator Run() {
            var main_task = new GameTask_Sequence() {
                indent = indent + 1,
                tasks = new GameTask[] {
                    new LoginNode_ShowBar()
                }
            };
            var taskTemp = main_task.Execute();
            while (taskTemp.MoveNext()){
                progress = main_task.progress;
                yield return null;
            }
            this.errmsg = main_task.errmsg;
            this.error = main_task.error;
            isDone = true;
        }
    }

    class LoginState_Step2: GameLoginTask {
        protected override IEnumerator Run() {
            // Although named parallel, this is a sequence: StartLua runs first so a Lua state
            // exists before language and data load, then the two parallel groups run one after the
            // other.
            var parallel = new GameTask_Sequence() {
                indent = indent + 1,
                tasks = new GameTask[]{
                    new LoginNode_StartLua(),
                    new LoginNode_InitLangApp(),
                    new LoginNode_InitData(),
                    new GameTask_Parallel(){
                        tasks = new GameTask[]{ 
                            new LoginNode_InitTreeApp(),
                            new LoginNode_InitMachineApp(),
                            new LoginNode_InitConfigDataApp(),
                            new LoginNode_InitSensitiveApp()
                        }
                    },
                    new GameTask_Parallel(){
                        tasks = new GameTask[]{ 
                            new LoginNode_InitStyle(),
                            new LoginNode_InitMediatorApp()
                        }
                    }
                }
            };
            var tk = parallel.Execute();
            while (tk.MoveNext()){                  
                progress = parallel.progress;
                yield return null;
            }

            this.errmsg = parallel.errmsg;
            this.error = parallel.error;
            isDone = true;
        }
    }

    class LoginState_Step3: GameLoginTask {
        protected override IEnumerator Run() {
            // Hides the bar, opens the entrance and then starts SDK login, in that order.
            GameTask_Sequence main_task = new GameTask_Sequence() {
                indent = indent + 1,
                tasks = new GameTask[]{
                  new LoginNode_HideBar(),
                  new LoginNode_OpenEntrance(),
                  new LoginNode_SdkLogin()
                }
            };
            var taskTemp = main_task.Execute();
            while (taskTemp.MoveNext()){
                progress = main_task.progress;
                yield return null;
            }
            this.errmsg = main_task.errmsg;
            this.error = main_task.error;
            isDone = true;
        }
    }

    public class LoginStep_App : IEntryLoginTaskSource {
        public GameTask GetTask(int indent) {
            // A new task tree is built on each call, so repeated logins do not share task state.
            var main_task = new GameTask_Sequence() {
                indent = indent + 1,
                tasks = new GameTask[] {
                   new LoginState_Step0(),
                   new LoginState_Step1(),
                   new LoginState_Step2(),
                   new LoginState_Step3()
                }
            };
            return main_task;
        }
    }
    public class LoginStep_Web : IEntryLoginTaskSource{
        public GameTask GetTask(int indent) {
            // The outer sequence keeps the default indent, while the four stage sequences inside
            // it are indented by one.
            GameTask_Sequence main_task = new GameTask_Sequence()
            {
                tasks = new GameTask[] {
                    new GameTask_Sequence(){
                        indent = indent + 1,
                        tasks = new GameTask[] {
                            new LoginNode_InitShader(),
                            new LoginNode_InitLuaFile(),
                            new LoginNode_InitLua()
                        }
                    },
                    new GameTask_Sequence(){
                        indent = indent + 1,
                        tasks = new GameTask[] {
                            new LoginNode_ShowBar()
                        }
                    },
                    new GameTask_Sequence(){
                        indent = indent + 1,
                        tasks = new GameTask[] {
                            new LoginNode_StartLua(),
                            new LoginNode_InitLangWeb(),
                            new LoginNode_InitData(),
                            new LoginNode_InitTreeWeb(),
                            new LoginNode_InitMachineWeb(),
                            new LoginNode_InitSensitiveWeb(),
                            new LoginNode_InitConfigDataWeb(),
                            new LoginNode_InitStyle(),
                            new LoginNode_InitMediatorWeb()
                        }
                    },
                    new GameTask_Sequence(){
                        indent = indent + 1,
                        tasks = new GameTask[] {
                            new LoginNode_HideBar(),
                            new LoginNode_OpenEntrance(),
                            new LoginNode_SdkLogin()
                        }
                    }
                    
                }
            };
            return main_task;
        }
    }
}
