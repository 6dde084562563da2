/*
 * Keeps the selected items of a data list in the order they were added; the last item counts as
 * the current one. In single mode the list holds one item; in multiple mode, setting or clicking
 * an item toggles it. Index lookups go through a DataProvider. ResetSelection drops items the
 * provider no longer contains. UpdateStatus trims the list after the selectable or
 * multiple-selection flags change.
 */
using System.Collections.Generic;
using pure.ui;
using pure.database;
using UnityEngine;
using System.Linq;

namespace game.ui
{
    public class DataSelection
    {
        #region Private Fields

        private List<object> _selection = new List<object>();

        #endregion

        #region Internal Fields

        internal bool selectable;
        internal bool allowMultipleSelection;

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the most recently added item, or null when nothing is selected. Setting null
        /// clears the whole selection.
        /// </summary>
        public object selectedData
        {
            get
            {
                if (_selection.Count == 0)
                    return null;
                return _selection[_selection.Count - 1];
            }
            set
            {
                if (value == null)
                {
                    ClearSelection();
                    return;
                }
                if (allowMultipleSelection)
                {
                    if (_selection.Contains(value))
                        _selection.Remove(value);
                    else
                        _selection.Add(value);
                }
                else
                {
                    ClearSelection();
                    _selection.Add(value);
                }
            }
        }

        #endregion

        #region Internal Properties

        internal object[] selectedDatas => _selection.ToArray();

        internal int Length => _selection.Count;

        #endregion

        #region Internal Methods

        internal int GetSelectionIndex(DataProvider source)
        {
            if (_selection.Count == 0 || source == null || source.Count == 0)
                return -1;
            return source.GetDataIndex(_selection[_selection.Count - 1]);
        }

        internal void SetSelectionIndex(DataProvider source, int value)
        {
            ClearSelection();
            if (value >= 0 && source != null && value < source.Count)
                _selection.Add(source[value]);
        }

        internal bool IsSelected(object data)
        {
            return _selection.Contains(data);
        }

        /// <summary>
        /// The checker answers true for items that source does not contain. The result is true when
        /// RemoveOn reports a count above zero.
        /// </summary>
        internal bool ResetSelection(DataProvider source)
        {
            var checker = new checker
            {
                set = source
            };
            return _selection.RemoveOn(checker)>0;
        }

        /// <summary>
        /// Returns whether the selection changed. In multiple mode it toggles the item and updates
        /// item.selected, without checking the selectable flag. In single mode it replaces the
        /// selection only when selectable is set and the item differs, and it leaves item.selected
        /// alone.
        /// </summary>
        internal bool OnItemClick(ISelectableItem item)
        {
            if (!item.selectable)
                return false;
            var data = item.data;
            if (allowMultipleSelection)
            {
                if (_selection.Contains(data))
                {
                    _selection.Remove(data);
                    item.selected = false;
                    return true;
                }
                _selection.Add(data);
                item.selected = true;
                return true;
            }
            if (selectable && selectedData != data)
            {
                ClearSelection();
                _selection.Add(data);
                return true;
            }
            return false;
        }

        /// <summary>
        /// When not selectable, it clears everything. In single mode with several items, it keeps
        /// only the first added, so [a, b, c] becomes [a]. It invalidates comp with Select only
        /// when something was removed.
        /// </summary>
        internal void UpdateStatus(UICore comp)
        {
            if (!selectable)
            {
                if (_selection.Count > 0)
                {
                    _selection.Clear();
                    if (comp != null)
                        comp.Invalidate(pure.utils.task.InvalidateType.Select);
                }
            }
            else if (!allowMultipleSelection && _selection.Count > 1)
            {
                _selection.RemoveRange(1, _selection.Count - 1);
                if (comp != null)
                    comp.Invalidate(pure.utils.task.InvalidateType.Select);
            }
        }

        internal void ClearSelection()
        {
            _selection.Clear();
        }

        #endregion
        private struct checker : ArrayUtils.ICheck<object>
        {
            internal DataProvider @set;

            public bool Check(object v)
            {
                return !@set.Contains(v);
            }
        }
    }
}
