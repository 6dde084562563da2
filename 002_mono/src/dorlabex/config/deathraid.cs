/*
 * Declares the sealed MonoBehaviour DeathRaid, which has no members of its own.
 */
using pure;
using UnityEngine;
using game.lua;
using pure.stateMachine;
namespace dorlabex.config{
public sealed class DeathRaid :MonoBehaviour{
}
}
