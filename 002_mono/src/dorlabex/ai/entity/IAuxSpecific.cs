/*
 * Auxiliary contract that adds a time-driven MoveNext step and a Ready query; implementers decide
 * what each returned bool means.
 */
using UnityEngine;
using game.ai.machine.vo;
using game.ai.entity;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using game.lua;
using game.mono.range;
using pure.utils.mathTools;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    public interface IAuxSpecific : IAuxiliary
    {
        bool MoveNext(double now);

        bool Ready();
    }
}
