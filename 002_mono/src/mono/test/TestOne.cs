/*
 * Test components for manual runs. CopyNpcInstance waits each frame until SceneCenter.followTarget
 * is set, then clones its template NPC count times. TestWwwVisit posts a fixed JSON request over
 * and over from an OnGUI button, timing each one and stopping once a request runs longer than five
 * seconds. The other classes add no members of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using game.debug;
using game.manager;
using game.mediator;
using game.mono.data;
using game.mono.data.npc;
using game.ui;
using pure.ui;
using pure.utils.mathTools;
using pure.utils.json;
using pure.utils.task;
using pure.utils.debug;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace mono.test
{
    public class CopyNpcInstance : MonoBehaviour
    {
        public NpcInstance_Dll npc;

        /// <summary>
        /// Zero or a negative value means no clones are made.
        /// </summary>
        public int count = 100;
        protected void Awake()
        {
            StartCoroutine(do_awake());
        }

        IEnumerator do_awake()
        {
            while (null == SceneCenter.followTarget)
            {
                yield return null;
            }
            for (int i = 0; i < count; ++i)
            {
                var go = GameObject.Instantiate(npc.gameObject);
                var n = go.GetComponent<NpcInstance_Dll>();
                // The id and autoCreate are set before OnSceneStart and before activation, so each
                // clone starts with its own generated id rather than the template's.
                n.id = GUID.GenerateInt64();
                n.autoCreate = true;
                n.OnSceneStart();
                go.SetActive(true);
            }
            yield break;
        }
    }

    public class EtParticleAndAnimator : MonoBehaviour
    {
        private Dictionary<Animator, int> _defaultClips;
    }

    public sealed class HostDebuger : HostDebug_Dll
    {

    }

    public class TestWwwVisit : MonoBehaviour
    {
        public string url;
        protected void OnGUI()
        {
            if(GUILayout.Button("Start", GUILayout.Width(100)))
            {
                StartCoroutine(run_repeat());
            }
        }

        /// <summary>
        /// Each pass steps run_visit by hand, yielding one frame per step, so the stopwatch counts
        /// every frame the request spans. The loop ends early only through the over-5000 ms branch.
        /// </summary>
        IEnumerator run_repeat()
        {
            for(var i =0; i < 10000000; ++i)
            {
                var watch = new System.Diagnostics.Stopwatch();
                watch.Start();
                var iter = run_visit();
                while(iter.MoveNext())
                {
                    yield return null;
                }

                watch.Stop();
                if (watch.ElapsedMilliseconds > 5000)
                {
                    GlobalLogger.Error("too long "+DateTime.Now.ToString());
                    yield break;
                }
                GlobalLogger.Log("recv Ok");
                iter = CoroutineTask.Delay(1);
                while (iter.MoveNext())
                {
                    yield return null;
                }
            }

        }

        IEnumerator run_visit()
        {
            // The using block disposes the request once the iterator finishes, whether the request
            // succeeded or failed.
            using (var web = create_www())
            {
                var www = web.SendWebRequest();
                while(!www.isDone)
                {
                    yield return null;
                }

                // Only failures are logged here; the success message is written by run_repeat.
                if (web.isHttpError || web.isNetworkError)
                {
                    GlobalLogger.Error(string.Format("WWW Error: url ={0}\r\nMessage: {1}", url, web.error));
                }
            }
        }

        private UnityWebRequest create_www()
        {
            JsonObject json = new JsonObject();
            json["cmd"] = "gatehttp:get_server_list";
            json["channel"] = "wx";
            json["platform"] = "wx";
            json["open_id"] = "fffffff";
            var str = json.ToString();
            // The query parameter t is always 0, and the JSON string is sent as the POST body.
            return UnityWebRequest.Post(string.Format("{0}?t={1}", url, 0), str);
        }

    }

    public class LuaDebuger : MonoBehaviour
    {

    }
}
