/*
 * Bit flags for a child renderer's frames; MainFrame and FollowFrame can be combined as 3.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using pure.utils.memory;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    [Flags]
    public enum ChildRendererFrameType
    {
        [Description("Main Frame")]
        MainFrame = 1,

        [Description("Follow Frame")]
        FollowFrame = 2,
    }
}
