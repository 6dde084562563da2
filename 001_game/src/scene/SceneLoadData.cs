using System.Collections.Generic;
using game.mediator;
using pure.utils.task;

namespace game.scene
{
    /// <summary>
    /// What loading a scene shows: the scene files, the transition panel, and the progress slots
    /// the load steps advance. Each slot counts 1 when done; Update hands all slots to the
    /// progress bar, which shows their sum.
    /// </summary>
    public class SceneLoadData
    {
        public sealed class Slot : IProgressable
        {
            public Slot(string name)
            {
                this.name = name;
            }

            public string name { get; }

            /// <summary>
            /// From 0 to 1.
            /// </summary>
            public float progress { get; set; }

            public string description => name;
            public float currentValue => progress;
            public float totalValue => 1;
            public IProgressBar progressBar { get; set; }
        }

        private readonly List<Slot> _slots = new List<Slot>();

        public SceneLoadData(string scene, string extra)
        {
            this.scene = scene;
            this.extra = extra;
        }

        /// <summary>
        /// The scene file, and the optional extra scene loaded beside it.
        /// </summary>
        public string scene { get; }

        public string extra { get; }

        public MediatorCore transitionPanel { get; set; }

        public IProgressBar progressBar { get; set; }

        /// <summary>
        /// The slot of that name, made at its first call.
        /// </summary>
        public Slot AddSlot(string name)
        {
            foreach (var s in _slots)
            {
                if (s.name == name) return s;
            }

            var slot = new Slot(name);
            _slots.Add(slot);
            return slot;
        }

        public void Update()
        {
            var bar = progressBar;
            if (bar == null) return;
            foreach (var s in _slots)
            {
                s.progressBar = bar;
                bar.Add(s);
            }

            bar.Update();
        }
    }
}
