/*
 * Keeps at most one target component of type T enabled at a time: the most recently registered
 * one. Each closed type T has its own static list. Enabling a SoloComponent moves its target to
 * the end of that list and disabling removes it, and after each change only the last entry is
 * enabled. Lock disables all targets until UnLock enables the newest one again.
 */
using System;
using System.Collections.Generic;
using pure.refactor;
using UnityEngine;

namespace game.mono.mono
{
    public abstract class SoloComponent<T> : MonoBehaviour where T : Behaviour
    {
        protected abstract T target { get; }

        #region statics 

        private class SoloList
        {
            private readonly List<T> _list = new List<T>();
            private bool _locked;

            internal void Add(T element)
            {
                // Re-adding an element moves it to the end, which makes it the active one.
                if (_list.Contains(element))
                {
                    _list.Remove(element);
                }

                _list.Add(element);
                perform();
            }

            internal void Remove(T element)
            {
                if (_list.Remove(element))
                {
                    perform();
                }
            }

            private void perform()
            {
                // -1 matches no index, so a locked list leaves every target disabled.
                set_index(_locked ? -1 : _list.Count - 1);
            }

            private void set_index(int idx)
            {
                // Walking backwards keeps RemoveAt from skipping entries, and destroyed targets
                // are pruned here. Example: [a, b, c] unlocked gives index 2, which enables c and
                // disables a and b.
                for (int i = _list.Count - 1; i >= 0; i--)
                {
                    var e = i == idx;
                    var act = _list[i];
                    if (!act)
                    {
                        _list.RemoveAt(i);
                    }
                    else
                    {
                        if (act.enabled != e)
                        {
                            act.enabled = e;
                        }
                    }
                }
            }

            internal void LockList()
            {
                _locked = true;
                set_index(-1);
            }

            internal void LockList(int left)
            {
                LockList();
                // Entries after the first left are dropped and will not come back on unlock. left
                // must lie between 0 and the list count, or RemoveRange throws.
                _list.RemoveRange(left, _list.Count - left);
            }

            internal void UnLockList()
            {
                _locked = false;
                perform();
            }
        }

        private static readonly SoloList h_list = new SoloList();

        protected static void Lock()
        {
            h_list.LockList();
        }

        protected static void UnLock()
        {
            h_list.UnLockList();
        }


        public static void Lock(int leftCount)
        {
            h_list.LockList(leftCount);
        }

        #endregion

        protected virtual void OnEnable()
        {
            if (target)
            {
                h_list.Add(target);
            }
        }

        protected virtual void OnDisable()
        {
            if (target)
            {
                // The target is disabled here because, once removed, the list no longer touches
                // it.
                target.enabled = false;
                h_list.Remove(target);
            }
        }

        protected void Registe()
        {
            if (target)
            {
                h_list.Add(target);
            }
        }
    }
}
