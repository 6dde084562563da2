/*
 * Declares CrossBoss_Handler as a MonoBehaviour component with no fields or methods.
 */
using game.ai.entity;
using pure;
using pure.lua;
using pure.scene;
using pure.stateMachine;
using UnityEngine;

namespace mono.boss
{
	public class CrossBoss_Handler : MonoBehaviour
	{

	}
}
