/*
 * A serializable record with one editable name, which ToString returns as its text.
 */
using System;
using System.Runtime.CompilerServices;
using Object = UnityEngine.Object;
using pure.ui;
using pure.utils;
using pure.utils.events;
using pure.utils.task;
using UnityEngine;
using pure.refactor;

namespace game.ui
{
    [Serializable]
    public class DataPaneTestData
    {
        [SerializeField]
        public string name = "test";

        public override string ToString()
        {
            return name;
        }
    }
}
