/*
 * Per-evaluation input handed to every personality node. It carries the host entity, its NPC data,
 * the messages to react to and work data borrowed from a PersonalityRoot. Set(root) must come
 * before any release, because release returns the work data to that same root; Reset and Dispose
 * both release.
 */
using game.ai.entity;
using game.ai.personality.message;
using pure.behavior;
using pure.utils.timeScale;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace game.ai.personality.core
{
    public class PersonalityInput : IBehaviorInput, IDisposable
    {
        PersonalityRoot _root;
        public BtWorkData workData { get; set; }
        public IList<MessageEvent> extraMessage;
        public MessageEvent message;
        public double now { get; set; }
        public IModelEntity host { get; private set; }
        public Aux_Npc npc { get; private set; }
        public bool debuging;
        /// <summary>
        /// Time scale and process mode are fixed here: a 1,1 scale and Normal mode.
        /// </summary>
        public ProcessMode mode => ProcessMode.Normal;

        public TimeScale GetTimeScale()
        {
            return new TimeScale(1, 1);
        }

        public PersonalityInput Set(PersonalityRoot value)
        {
            _root = value;
            workData = _root.GetWorkData();
            return this;
        }

        public PersonalityInput Set(IModelEntity value)
        {
            host = value;
            // npc is null when the host's data is not an Aux_Npc. Nodes that use input.npc rely on
            // it being set.
            npc = host.data as Aux_Npc;
            return this;
        }

        public void Reset()
        {
            release();
        }

        void release()
        {
            // Work data goes back to the root only once; a second release finds it null.
            if (workData != null)
            {
                _root.BackWorkData(workData);
                workData = null;
            }
            host = null;
            npc = null;
            debuging = false;
            _root = null;
        }

        public void Dispose()
        {
            release();
        }
    }
}
