/*
 * Bit flags for visibility modes; Shield and Hide can be set together as 3.
 */
using System;
using UnityEngine;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using game.lua;
using game.physic;
using game.ai.machine.vo;
using game.ai.entity;
using pure.utils.mathTools;
using game.manager;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    [Flags]
    public enum VisibleSetting
    {
        Shield = 1,

        Hide = 2,
    }
}
