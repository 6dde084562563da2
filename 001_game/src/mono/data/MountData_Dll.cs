using System;
using UnityEngine;

namespace game.mono.data
{
    /// <summary>
    /// On a mount's prefab: the scene trees played as the mount is put on, taken off, or dropped
    /// midway, and how long after taking it off the next mount must wait (seconds).
    /// </summary>
    public abstract class MountData_Dll : MonoBehaviour
    {
        [Serializable]
        public class Action : SourceActionCore
        {
            public MountAction action;
        }

        public Action[] actions = new Action[0];

        public float delayOff;

        /// <summary>
        /// The sequence for the action when one with a tree is set.
        /// </summary>
        public bool TryGet(MountAction action, out SourceActionCore source)
        {
            foreach (var a in actions)
            {
                if (a != null && a.action == action && a.treeSource != null)
                {
                    source = a;
                    return true;
                }
            }

            source = null;
            return false;
        }
    }
}
